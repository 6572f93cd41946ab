/*
 * Runs a hosted background job that periodically sends clinical encounter records to the
 * IFhirService through templates. ExecuteAsync reads the worker settings once, works out the cycle
 * length and starts a timer, and each tick runs DoWork. DoWork picks the start date, looks up the
 * template id and runs the assistencial (OSM) and ambulatorial (HSP) integrations in parallel.
 * Each integration reads pending records page by page, authenticates each record and loads its
 * related data into a send object, using the Criar* mappers for prescriptions and care plans,
 * before handing it to the FHIR service. A lock object keeps cycles from overlapping, and the
 * settings loaded at start are shared by every cycle.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using WorkerIntegracao;
using System.Text.Json;
using System.Text.Json.Serialization;
using worker_rac.Interface;
using worker_rac.Services;
using worker_rac.DTOs;
using Microsoft.Extensions.Options;
using System.Reflection.Metadata;
using System.Security;
using worker_rac.Modelo;

namespace worker_rac
{
    /// <summary>
    /// Everything a cycle needs is resolved from fresh DI scopes inside that cycle. The only
    /// instance state is the timer, the cycle length, the lock and the settings read at start, and
    /// the shown code never changes the settings after ExecuteAsync.
    /// </summary>
    public class Worker : BackgroundService
    {
        private readonly ILogger<Worker> _logger;
        /// <summary>
        /// Scoped services are resolved through scopes from this factory rather than injected
        /// directly: the repositories and the config, template and FHIR services. DoWork opens one
        /// scope per cycle, and each integration opens another scope per page.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Period between timer ticks, in seconds. It is either the ini value times 60 or the
        /// appsettings value as it stands.
        /// </summary>
        private int tempoCicloExecucao;
        /// <summary>
        /// Kept in a field so the timer stays referenced while the service runs. It is disposed by
        /// the callback registered on the stopping token.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        /// Taken with Monitor.TryEnter at the start of a cycle and released in that cycle's finally
        /// block. It only guards against a tick arriving while the previous cycle is still running.
        /// </summary>
        private readonly object _travaCiclo = new object();
        /// <summary>
        /// Loaded once in ExecuteAsync and then read by CalcularDataInicial on every cycle without
        /// a null check. It must therefore be set before the timer starts, which the order of steps
        /// in ExecuteAsync ensures.
        /// </summary>
        private ConfiguracaoIniWorker configuracaoIniWorker;

        public Worker(ILogger<Worker> logger, IServiceScopeFactory serviceScopeFactory)
        {
            _logger = logger;
            _serviceScopeFactory = serviceScopeFactory;
        }
        
        /// <summary>
        /// Finishes as soon as the timer is created. If loading the settings or parsing the
        /// fallback cycle throws, the exception leaves ExecuteAsync and no timer is ever started.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            _logger.LogInformation("Worker rac iniciando...");

            // buscando a configuração ini do worker
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                // Resolved in a short-lived scope that is disposed once the settings are read;
                // only the returned object is kept.
                var configService = scope.ServiceProvider.GetRequiredService<IConfiguracaoIniService>();
                configuracaoIniWorker = await configService.ObterConfiguracoesWorkerAsync();
            }

            // A cycle from the ini table is used for the period; the fallback to appsettings is
            // logged with its message.
            if(!configuracaoIniWorker.UsandoConfiguracaoPadrao)
            {
                // Example: a TempoCicloExecucao of 15 gives 900 seconds, so a cycle starts every
                // 15 minutes.
                this.tempoCicloExecucao = configuracaoIniWorker.TempoCicloExecucao * 60 ; // convertendo para segundos
            } else 
            {
                _logger.LogWarning(configuracaoIniWorker.MensagemConfiguracao);
                // The appsettings value is taken as seconds with no conversion, unlike the ini
                // value. int.Parse throws if the key is missing or is not an integer.
                this.tempoCicloExecucao = int.Parse(GerenciadorConfiguracoes.AppSetting["WorkerRac:tempociclo"]);
            }

            // ExecuteAsync returns right after creating the timer, so the host sees the service as
            // started; all work runs on timer callbacks. The first run comes 5 seconds after
            // start, then every tempoCicloExecucao seconds. A call that comes while a run is still
            // going is skipped by DoWork, and the timer is released when the host stops.
            _timer = new Timer(DoWork, null, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(tempoCicloExecucao));
            // Dispose stops further ticks but does not wait for a callback that is already
            // running. With a cycle value of 0 the timer fires only once, after the 5-second
            // delay.
            stoppingToken.Register(() => _timer.Dispose());
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tick. It blocks on Task.WaitAll instead of
        /// awaiting, so the lock is entered and exited on the same thread, which Monitor requires.
        /// </summary>
        private void DoWork(object state)
        {
            // This scope lives for the whole cycle. The template and FHIR services resolved from
            // it stay usable until both integrations finish.
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                var templateService = scope.ServiceProvider.GetRequiredService<ITemplateService>();

                // The lock is tried inside the try block, so the finally below runs its check even
                // for a skipped tick.
                try
                {            
                    // Ciclo anterior ainda em andamento: esta chamada é pulada, para não enviar os
                    // mesmos registros duas vezes.
                    if (!Monitor.TryEnter(_travaCiclo))
                        return;

                    // Computed afresh each cycle, so a relative window such as the last two days
                    // moves forward with the clock.
                    var dataInicial = CalcularDataInicial();
                    // Both integrations send with this single template id.
                    var templateId = templateService.BuscarIdTemplateRac();

                    Console.WriteLine("Realizando Integração de RAC ...");
                    _logger.LogInformation("Worker Realizando Integração de RAC ...: {time}", DateTimeOffset.Now);

                    // Both parallel tasks share this one IFhirService instance. Its Autenticar and
                    // ExecutaTemplate methods are therefore called from two threads at the same
                    // time.
                    var fhirService = scope.ServiceProvider.GetRequiredService<IFhirService>();

                    // Task.Run with an async lambda returns a task that completes when the whole
                    // integration finishes, not when it first yields.
                    var taskAssitencial = Task.Run(() =>
                    {
                        return IntegrarRacAssistencial(dataInicial, templateId, fhirService);
                    });

                    var taskAmbulatorial = Task.Run(() =>
                    {
                        return IntegrarRacTratamentoAmbulatorial(dataInicial, templateId, fhirService);
                    });

                    // If either integration throws, WaitAll still waits for the other one. It then
                    // throws an AggregateException, which the catch below logs.
                    Task.WaitAll(taskAssitencial, taskAmbulatorial);
                }
                catch(Exception ex)
                {
                    
                    _logger.LogError(ex, "Falha ao enviar RAC Assistencial / Ambulatorial. Mensagem: {ErrorMessage}", ex.Message);
                    // Nothing is rethrown: on the timer thread that would end the process. The
                    // next cycle runs as scheduled.
                }
                finally
                {
                    // IsEntered is false when TryEnter failed above. A skipped tick therefore does
                    // not release the lock held by the running cycle.
                    if (Monitor.IsEntered(_travaCiclo))
                        Monitor.Exit(_travaCiclo);
                }
            }
        }  
        
        /// <summary>
        /// Picks the lower date bound for the record queries from PeriodoBusca and TipoPeriodo.
        /// Example: PeriodoBusca 2 with TipoPeriodo "m" becomes "M" through ToUpper and gives now
        /// minus two months. An unknown letter, an empty type, or a PeriodoBusca of zero or less
        /// falls back to ObterDataInicioPadrao.
        /// </summary>
        public DateTime CalcularDataInicial()
        {
            if(configuracaoIniWorker.PeriodoBusca > 0 && !string.IsNullOrEmpty(configuracaoIniWorker.TipoPeriodo))
            {
                var dataReferencia = DateTime.Now;
        
                switch (configuracaoIniWorker.TipoPeriodo.ToUpper())
                {
                    case "D":
                        // Uses local time, so the bound keeps the current time of day: at 14:30,
                        // PeriodoBusca 3 with "D" gives 14:30 three days earlier.
                        dataReferencia = DateTime.Now.AddDays(-configuracaoIniWorker.PeriodoBusca);
                        break;
                    case "M":
                        dataReferencia = DateTime.Now.AddMonths(-configuracaoIniWorker.PeriodoBusca);
                        break;
                    case "A":
                        dataReferencia = DateTime.Now.AddYears(-configuracaoIniWorker.PeriodoBusca);
                        break;
                    default:
                        return ObterDataInicioPadrao();
                }
                
                return dataReferencia;
            }
            
            return ObterDataInicioPadrao();
        }
        
        /// <summary>
        /// Reads WorkerRac:DataIni as a fixed start date; a missing or unparseable value gives now
        /// minus 30 days. TryParse follows the current culture, so the same text can be read
        /// differently under other regional settings.
        /// </summary>
        private DateTime ObterDataInicioPadrao()
        {
            var dataIniStr = GerenciadorConfiguracoes.AppSetting["WorkerRac:DataIni"];
            return DateTime.TryParse(dataIniStr, out var dataPadrao) 
                ? dataPadrao 
                : DateTime.Now.AddDays(-30);
        }
        
        /// <summary>
        /// Walks the pending OSM records in pages of 100 until a page comes back empty. Each page
        /// uses a fresh scope, so its repository is disposed before the next page is read. A
        /// failure on one record is logged and the loop goes on. A failure outside that, such as in
        /// the page query, is logged and rethrown as an ArgumentNullException built from that text,
        /// which faults this task and ends the page loop.
        /// </summary>
        private async Task IntegrarRacAssistencial(DateTime dataIni, string idTemplate, IFhirService fhirService)
        {
            try
            {
                int pageSize = 100; 
                int pageNumber = 0; 
                
                List<OsmAssistencialFenretixDTO>? rOsmsAssitenciais;

                do
                {
                    using (var scope = _serviceScopeFactory.CreateScope())
                    {
                        var repository = scope.ServiceProvider.GetRequiredService<IOsmAssistencialRepository>();
                        // pageNumber starts at 0 and is passed to the repository together with
                        // pageSize. The console line shows it plus 1, so the third page prints
                        // Página: 3.
                        rOsmsAssitenciais = await repository.GetOsmsParaProcessarAsync(dataIni, pageNumber, pageSize);

                        if (rOsmsAssitenciais.Any())
                        {
                            Console.WriteLine($"Processando lote de {rOsmsAssitenciais.Count} OSMs (Página: {pageNumber + 1})...");

                            foreach (var rOsmAssistencial in rOsmsAssitenciais)
                            {
                                try
                                {
                                    await ProcessarOsmAssistencial(repository, rOsmAssistencial, idTemplate, fhirService);
                                }
                                catch (Exception ex)
                                {
                                    // Record-level failures, including exceptions from loading the
                                    // related data or from the template call, are logged here and
                                    // do not stop the page.
                                    _logger.LogError(ex, "Erro ao processar OSM {Serie}-{Numero}", 
                                        rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
                                }
                            }
                        }

                        // Advanced after every page, empty or not; the loop condition then stops
                        // on the empty one.
                        pageNumber++;
                    }
                }
                while (rOsmsAssitenciais.Any());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Falha ao enviar os dados RAC ASSISTENCIAL. Mensagem: {ErrorMessage}", ex.Message);
                throw new ArgumentNullException("Falha ao enviar os dados RAC: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Same paging and error handling as IntegrarRacAssistencial, applied to HSP records read
        /// from the ambulatorial repository.
        /// </summary>
        private async Task IntegrarRacTratamentoAmbulatorial(DateTime dataIni, string idTemplate, IFhirService fhirService)
        {
            try
            {
                int pageSize = 100; 
                int pageNumber = 0; 
                
                List<HspAmbulatorialFenretixDTO>? rHspsAmbulatoriais;

                do
                {
                    using (var scope = _serviceScopeFactory.CreateScope())
                    {
                        var repository = scope.ServiceProvider.GetRequiredService<IHspAmbulatorialRepository>();
                        rHspsAmbulatoriais = await repository.GetHspsParaProcessarAsync(dataIni, pageNumber, pageSize);

                        if (rHspsAmbulatoriais.Any())
                        {
                            Console.WriteLine($"Processando lote de {rHspsAmbulatoriais.Count} HSPs (Página: {pageNumber + 1})...");

                            foreach (var rHspsAmbulatorial in rHspsAmbulatoriais)
                            {
                                try
                                {
                                    await ProcessarHspAmbulatorial(repository, rHspsAmbulatorial, idTemplate, fhirService);
                                }
                                catch (Exception ex)
                                {
                                    _logger.LogError(ex, "Erro ao processar Hps {PAC}-{Num}", 
                                        rHspsAmbulatorial.hspPac, rHspsAmbulatorial.hspNum);
                                }
                            }
                        }

                        pageNumber++;
                    }
                }
                while (rHspsAmbulatoriais.Any());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Falha ao enviar os dados RAC AMBULATORIAL. Mensagem: {ErrorMessage}", ex.Message);
                throw new ArgumentNullException("Falha ao enviar os dados RAC: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Sends one OSM record: it authenticates with osmCnv, builds the send object, fills it and
        /// runs the assistencial template. A failed authentication only logs and returns, so the
        /// record is skipped for this cycle without any exception.
        /// </summary>
        private async Task ProcessarOsmAssistencial(
            IOsmAssistencialRepository repository, 
            OsmAssistencialFenretixDTO rOsmAssistencial, 
            string idTemplate, 
            IFhirService fhirService)
        {
            if (!fhirService.Autenticar(rOsmAssistencial.osmCnv))
            {
                _logger.LogWarning($"Autenticação FHIR falhou cnv: {rOsmAssistencial.osmCnv}, osmNum: {rOsmAssistencial.osmNum}, osmSerie: {rOsmAssistencial.osmSerie}");
                Console.WriteLine($"Autenticação FHIR falhou cnv: {rOsmAssistencial.osmCnv}, osmNum: {rOsmAssistencial.osmNum}, osmSerie: {rOsmAssistencial.osmSerie}");
                return;
            }

            var osmAssistencialFenretixEnvio = new OsmAssitencialFenretixEnvio();
            // Example: osmSerie 7 and osmNum 1234 give "71234", since the two values are joined
            // with no separator.
            osmAssistencialFenretixEnvio.idAtendimentoSistemaOrigem = $"{rOsmAssistencial.osmSerie}{rOsmAssistencial.osmNum}";

            // Carregar todos os dados relacionados
            await CarregarDadosAssistencial(repository, rOsmAssistencial, osmAssistencialFenretixEnvio);

            // Called only after CarregarDadosAssistencial has filled the object, so it works on
            // the loaded fields.
            osmAssistencialFenretixEnvio.PopularVariables();
            osmAssistencialFenretixEnvio.sendToCallbackUrl = false;
            // Fixed callback address, sent together with sendToCallbackUrl set to false.
            osmAssistencialFenretixEnvio.callbackUrl = "https://callback.example";

            // Called without await. The series, number and patient values are passed along with
            // the filled object.
            fhirService.ExecutaTemplateAssistencial(idTemplate, osmAssistencialFenretixEnvio, 
                rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum, rOsmAssistencial.osmPac);
        }

        /// <summary>
        /// Runs ten reads, one after another, against the same repository, all keyed by osmSerie
        /// and osmNum, and then copies the results into the send object. A null estabelecimento,
        /// composition or atendimento leaves those fields as they were. A null list becomes an
        /// empty list, so none of the collections assigned here is ever null.
        /// </summary>
        private async Task CarregarDadosAssistencial(
            IOsmAssistencialRepository repository, 
            OsmAssistencialFenretixDTO rOsmAssistencial,
            OsmAssitencialFenretixEnvio osmAssistencialFenretixEnvio)
        {
            var estabelecimento = await repository.GetEstabelecimentoAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var composition = await repository.GetCompositionAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var profissionais = await repository.GetProfissionaisAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var atendimento = await repository.GetAtendimentoAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var diagnosticos = await repository.GetDiagnosticosAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var procedimentos = await repository.GetProcedimentosAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var sinaisVitais = await repository.GetSinaisVitaisAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var alergias = await repository.GetAlergiasAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var medicamentos = await repository.GetMedicamentosAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            var planosCuidado = await repository.GetPlanosCuidadoAsync(rOsmAssistencial.osmSerie, rOsmAssistencial.osmNum);
            

            if (estabelecimento != null)
            {
                osmAssistencialFenretixEnvio.oidSistemaOrigem = estabelecimento.oidSistemaOrigem;
                osmAssistencialFenretixEnvio.cnesExecutor = estabelecimento.cnesExecutor;
            }

            if (composition != null)
            {
                osmAssistencialFenretixEnvio.tipoPerfilDocumento = composition.tipoPerfilDocumento;
                osmAssistencialFenretixEnvio.statusPerfilDocumento = composition.statusPerfilDocumento;
                osmAssistencialFenretixEnvio.modalidadeAssistencial = composition.modalidadeAssistencial;
                osmAssistencialFenretixEnvio.cpfPaciente = composition.cpfPaciente;
                osmAssistencialFenretixEnvio.dataAtendimento = composition.dataAtendimento;
                osmAssistencialFenretixEnvio.descricaoPerfilDocumento = composition.descricaoPerfilDocumento;
            }

            if (atendimento != null)
            {
                osmAssistencialFenretixEnvio.statusAtendimento = atendimento.statusAtendimento;
                osmAssistencialFenretixEnvio.tipoAtendimento = atendimento.tipoAtendimento;
                osmAssistencialFenretixEnvio.caraterAtendimento = atendimento.caraterAtendimento;
                osmAssistencialFenretixEnvio.dataHoraInicioAtendimento = atendimento.dataHoraInicioAtendimento;
                osmAssistencialFenretixEnvio.dataHoraFimAtendimento = atendimento.dataHoraFimAtendimento;
                osmAssistencialFenretixEnvio.procedenciaAtendimento = atendimento.procedenciaAtendimento;
                // Only these three text fields are coalesced to empty strings. The other
                // atendimento values are copied as they are, nulls included.
                osmAssistencialFenretixEnvio.descricaoProcedenciaAtendimento = atendimento.descricaoProcedenciaAtendimento ?? string.Empty;
                osmAssistencialFenretixEnvio.descricaoTipodeAltaAtendimento = atendimento.descricaoTipodeAltaAtendimento ?? string.Empty;
                osmAssistencialFenretixEnvio.tipodeAltaAtendimento = atendimento.tipodeAltaAtendimento ?? string.Empty;
            }
            
            osmAssistencialFenretixEnvio.profissionaisAssistenciaisEnvio = profissionais?.Select(d => 
                new ProfissionalAssistencialEnvio(
                    d.tipoProfissionalExecutante,
                    d.cpfProfissionalExecutante,
                    d.cboProfissionalExecutante,
                    d.crmProfissionalExecutante,
                    d.idProfissionalExecutante
                )).ToList() ?? new List<ProfissionalAssistencialEnvio>();

            osmAssistencialFenretixEnvio.diagnosticosAssistenciaisEnvio = diagnosticos?.Select(d => 
                new DiagnosticoAssistencialEnvio(
                    d.tipoDiagnosticoPrincipal ?? string.Empty,
                    d.codigoDiagnosticoCID ?? string.Empty,
                    d.descricaoDiagnosticoCID,
                    d.statusDiagnostico,
                    d.tipoDiagnostico,
                    d.observacaoDiagnostico,
                    d.dataRegistroDiagnostico
                )).ToList() ?? new List<DiagnosticoAssistencialEnvio>();

            osmAssistencialFenretixEnvio.procedimentosAssistenciaisEnvio = procedimentos?.Select(p => 
                new ProcedimentoAssistencialEnvio(
                    p.tipoAutorizacao,
                    p.numeroAutorizacao,
                    p.statusLaudo,
                    p.codigoTuss,
                    p.descricaoProcedimento,
                    p.dataExecucaoProcedimento
                )).ToList() ?? new List<ProcedimentoAssistencialEnvio>();

            osmAssistencialFenretixEnvio.sinaisVitaisAssistenciaisEnvio = sinaisVitais?.Select(s => 
                new SinalVitalAssistencialEnvio(
                    s.statusSinaisVitais,
                    s.codigoLoincSinaisVitais,
                    s.descricaoCodigoLoinc,
                    s.dataHoraRegistroSinaisVitais,
                    s.valorSinais,
                    s.unidadeMedidaSinaisVitais,
                    s.metodoPosicao
                )).ToList() ?? new List<SinalVitalAssistencialEnvio>();

            osmAssistencialFenretixEnvio.alergiasAssistenciaisEnvio = alergias?.Select(a => 
                new AlergiaAssistencialEnvio(
                    a.statusAlergia,
                    a.confirmacaoAlergia,
                    a.categoriaSubstanciaAlergia,
                    a.gravidadeAlergia,
                    a.codigoAlergia,
                    a.descricaoAlergia,
                    a.dataRegistroAlergia,
                    a.siglaVacina,
                    a.dataAplicacaoVacina,
                    a.observacaoVacina
                )).ToList() ?? new List<AlergiaAssistencialEnvio>();

            // Each prescription goes through CriarMedicamentoEnvio, which maps the prescription
            // type and builds the text fields.
            osmAssistencialFenretixEnvio.medicamentosAssistenciaisEnvio = medicamentos?.Select(m => 
                CriarMedicamentoEnvio(m)
            ).ToList() ?? new();

            osmAssistencialFenretixEnvio.planosCuidadosAssistenciaisEnvio = planosCuidado?.Select(p => 
                CriarPlanoCuidadoEnvio(p)
            ).ToList() ?? new();

            // Set to "completed" whatever the loaded data holds.
            osmAssistencialFenretixEnvio.statusResumoEvolucaoClinica = "completed";
        }
        
        /// <summary>
        /// Sends one HSP record with the same steps as ProcessarOsmAssistencial, but it
        /// authenticates with hspCnv and runs the ambulatorial template.
        /// </summary>
        private async Task ProcessarHspAmbulatorial(
            IHspAmbulatorialRepository repository, 
            HspAmbulatorialFenretixDTO rHspAmbulatorial, 
            string idTemplate, 
            IFhirService fhirService)
        {
            if (!fhirService.Autenticar(rHspAmbulatorial.hspCnv))
            {
                _logger.LogWarning($"Autenticação FHIR falhou cnv: {rHspAmbulatorial.hspCnv}, hspNum: {rHspAmbulatorial.hspNum}, hspPac: {rHspAmbulatorial.hspPac}");
                Console.WriteLine($"Autenticação FHIR falhou cnv: {rHspAmbulatorial.hspCnv}, hspNum: {rHspAmbulatorial.hspNum}, hspPac: {rHspAmbulatorial.hspPac}");
                return;
            }

            var hspAmbulatorialFenretixEnvio = new HspAmbulatorialFenretixEnvio();
            // Patient first, then number: hspPac 55 and hspNum 3 give "553". The repository reads
            // take hspNum before hspPac.
            hspAmbulatorialFenretixEnvio.idAtendimentoSistemaOrigem = $"{rHspAmbulatorial.hspPac}{rHspAmbulatorial.hspNum}";

            // Carregar todos os dados relacionados
            await CarregarDadosAmbulatorial(repository, rHspAmbulatorial, hspAmbulatorialFenretixEnvio);

            hspAmbulatorialFenretixEnvio.PopularVariables();
            hspAmbulatorialFenretixEnvio.sendToCallbackUrl = false;
            hspAmbulatorialFenretixEnvio.callbackUrl = "https://callback.example";

            fhirService.ExecutaTemplateAmbulatorial(idTemplate, hspAmbulatorialFenretixEnvio, 
                rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
        }
        
        /// <summary>
        /// Turns a prescription into its send record. Only a PscTip of "M" maps to "order"; every
        /// other value, null included, maps to "filler-order".
        /// </summary>
        private MedicamentoAssistencialEnvio CriarMedicamentoEnvio(MedicamentoAssistencialDTO medicamento)
        {
            var tipsolFHIR = medicamento.PscTip switch
            {
                "A" or "D" or "E" or "P" or "Q" or "X" => "filler-order",
                "M"                                     => "order",
                "B" or "C" or "N" or "O"               => "filler-order",
                _                                       => "filler-order"
            };
            
            // Line breaks become spaces, so a "\r\n" pair turns into two spaces, and a null text
            // becomes empty.
            var descricaoProcedimento = medicamento.PscTxt?.Replace("\n", " ").Replace("\r", " ") ?? "";
            // Example: PscTxt "1 comp 8/8h" with PscDurTrat 5 gives "1 comp 8/8h Por 5 dias.",
            // while a PscDurTrat of 0 adds nothing. PscPac 10, PscHsp 2 and PscNum 7 give the id
            // "10.2.7". A null active ingredient and a null pharmaceutical form give just ", ".
            return new MedicamentoAssistencialEnvio(
                medicamento.CadCatmatCod ?? "",
                medicamento.PscMed.ToString(),
                medicamento.codigoUnidadeMedidaPrescricao,
                medicamento.PsvCpf ?? "",
                medicamento.PsvCrm.ToString(),
                medicamento.PscDhIni,
                $"{medicamento.CadCatmatPrincAtv}, {medicamento.CadCatmatFormFarm}",
                medicamento.ViaRndsDescricao ?? "",
                $"{medicamento.PscPac}.{medicamento.PscHsp}.{medicamento.PscNum}",
                medicamento.PsvNome?.Trim() ?? "",
                descricaoProcedimento + (medicamento.PscDurTrat > 0 ? $" Por {medicamento.PscDurTrat} dias." : ""),
                "completed",
                tipsolFHIR,
                medicamento.BviViaRndsCod ?? "",
                medicamento.PscObs ?? ""
            );
        }

        /// <summary>
        /// Same mapping as CriarMedicamentoEnvio, taking the ambulatorial DTO and producing the
        /// ambulatorial record type.
        /// </summary>
        private MedicamentoAmbulatorialEnvio CriarMedicamentoAmbulatorialEnvio(MedicamentoAmbulatorialDTO medicamento)
        {
            var tipsolFHIR = medicamento.PscTip switch
            {
                "A" or "D" or "E" or "P" or "Q" or "X" => "filler-order",
                "M"                                     => "order",
                "B" or "C" or "N" or "O"               => "filler-order",
                _                                       => "filler-order"
            };
            
            var descricaoProcedimento = medicamento.PscTxt?.Replace("\n", " ").Replace("\r", " ") ?? "";
            return new MedicamentoAmbulatorialEnvio(
                medicamento.CadCatmatCod ?? "",
                medicamento.PscMed.ToString(),
                medicamento.codigoUnidadeMedidaPrescricao,
                medicamento.PsvCpf ?? "",
                medicamento.PsvCrm.ToString(),
                medicamento.PscDhIni,
                $"{medicamento.CadCatmatPrincAtv}, {medicamento.CadCatmatFormFarm}",
                medicamento.ViaRndsDescricao ?? "",
                $"{medicamento.PscPac}.{medicamento.PscHsp}.{medicamento.PscNum}",
                medicamento.PsvNome?.Trim() ?? "",
                descricaoProcedimento + (medicamento.PscDurTrat > 0 ? $" Por {medicamento.PscDurTrat} dias." : ""),
                "completed",
                tipsolFHIR,
                medicamento.BviViaRndsCod ?? "",
                medicamento.PscObs ?? ""
            );
        }
        
        /// <summary>
        /// Maps DpdCondutaStatus case-sensitively: "A" becomes active, "N" becomes revoked and "R"
        /// becomes completed. Anything else, including "a" or null, becomes "unknown".
        /// </summary>
        private PlanoCuidadoAssistencialEnvio CriarPlanoCuidadoEnvio(PlanoCuidadoAssistencialDTO planoCuidado)
        {
            var statusFHIR = planoCuidado.DpdCondutaStatus switch
            {
                "A" => "active",
                "N" => "revoked", 
                "R" => "completed",
                _ => "unknown"
            };
        
            // Null description or type texts are sent as empty strings.
            return new PlanoCuidadoAssistencialEnvio(
                statusFHIR,
                planoCuidado.DpdDescr ?? "",
                planoCuidado.DpdTipoConsRes ?? ""
            );
        }

        /// <summary>
        /// Same status mapping as CriarPlanoCuidadoEnvio, for the ambulatorial types.
        /// </summary>
        private PlanoCuidadoAmbulatorialEnvio CriarPlanoCuidadoAmbulatorialEnvio(PlanoCuidadoAmbulatorialDTO planoCuidado)
        {
            var statusFHIR = planoCuidado.DpdCondutaStatus switch
            {
                "A" => "active",
                "N" => "revoked", 
                "R" => "completed",
                _ => "unknown"
            };
        
            return new PlanoCuidadoAmbulatorialEnvio(
                statusFHIR,
                planoCuidado.DpdDescr ?? "",
                planoCuidado.DpdTipoConsRes ?? ""
            );
        }
        
        /// <summary>
        /// Same reads and copying as CarregarDadosAssistencial, keyed by hspNum and hspPac.
        /// Prescriptions and care plans go through the ambulatorial mappers. The assignments touch
        /// separate fields, so their order here has no effect.
        /// </summary>
        private async Task CarregarDadosAmbulatorial(
            IHspAmbulatorialRepository repository, 
            HspAmbulatorialFenretixDTO rHspAmbulatorial,
            HspAmbulatorialFenretixEnvio hspAmbulatorialFenretixEnvio)
        {
            var estabelecimento = await repository.GetEstabelecimentoAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var composition = await repository.GetCompositionAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var profissionais = await repository.GetProfissionaisAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var atendimento = await repository.GetAtendimentoAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var diagnosticos = await repository.GetDiagnosticosAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var procedimentos = await repository.GetProcedimentosAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var sinaisVitais = await repository.GetSinaisVitaisAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var alergias = await repository.GetAlergiasAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var medicamentos = await repository.GetMedicamentosAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
            var planosCuidado = await repository.GetPlanosCuidadoAsync(rHspAmbulatorial.hspNum, rHspAmbulatorial.hspPac);
        
            if (estabelecimento != null)
            {
                hspAmbulatorialFenretixEnvio.oidSistemaOrigem = estabelecimento.oidSistemaOrigem;
                hspAmbulatorialFenretixEnvio.cnesExecutor = estabelecimento.cnesExecutor;
            }

            if (composition != null)
            {
                hspAmbulatorialFenretixEnvio.tipoPerfilDocumento = composition.tipoPerfilDocumento;
                hspAmbulatorialFenretixEnvio.statusPerfilDocumento = composition.statusPerfilDocumento;
                hspAmbulatorialFenretixEnvio.modalidadeAssistencial = composition.modalidadeAssistencial;
                hspAmbulatorialFenretixEnvio.cpfPaciente = composition.cpfPaciente;
                hspAmbulatorialFenretixEnvio.dataAtendimento = composition.dataAtendimento;
                hspAmbulatorialFenretixEnvio.descricaoPerfilDocumento = composition.descricaoPerfilDocumento;
            }
            
            hspAmbulatorialFenretixEnvio.profissionaisAmbulatoriaisEnvio = profissionais?.Select(d => 
                new ProfissionalAmbulatorialEnvio(
                    d.tipoProfissionalExecutante,
                    d.cpfProfissionalExecutante,
                    d.cboProfissionalExecutante,
                    d.crmProfissionalExecutante,
                    d.idProfissionalExecutante
                )).ToList() ?? new List<ProfissionalAmbulatorialEnvio>();

            if (atendimento != null)
            {
                hspAmbulatorialFenretixEnvio.statusAtendimento = atendimento.statusAtendimento;
                hspAmbulatorialFenretixEnvio.tipoAtendimento = atendimento.tipoAtendimento;
                hspAmbulatorialFenretixEnvio.caraterAtendimento = atendimento.caraterAtendimento;
                hspAmbulatorialFenretixEnvio.dataHoraInicioAtendimento = atendimento.dataHoraInicioAtendimento;
                hspAmbulatorialFenretixEnvio.dataHoraFimAtendimento = atendimento.dataHoraFimAtendimento;
                hspAmbulatorialFenretixEnvio.procedenciaAtendimento = atendimento.procedenciaAtendimento;
                hspAmbulatorialFenretixEnvio.descricaoProcedenciaAtendimento = atendimento.descricaoProcedenciaAtendimento ?? string.Empty;
                hspAmbulatorialFenretixEnvio.descricaoTipodeAltaAtendimento = atendimento.descricaoTipodeAltaAtendimento ?? string.Empty;
                hspAmbulatorialFenretixEnvio.tipodeAltaAtendimento = atendimento.tipodeAltaAtendimento ?? string.Empty;
            }

            hspAmbulatorialFenretixEnvio.diagnosticosAmbulatoriaisEnvio = diagnosticos?.Select(d => 
                new DiagnosticoAmbulatorialEnvio(
                    d.tipoDiagnosticoPrincipal ?? string.Empty,
                    d.codigoDiagnosticoCID ?? string.Empty,
                    d.descricaoDiagnosticoCID,
                    d.statusDiagnostico,
                    d.tipoDiagnostico,
                    d.observacaoDiagnostico,
                    d.dataRegistroDiagnostico
                )).ToList() ?? new List<DiagnosticoAmbulatorialEnvio>();

            hspAmbulatorialFenretixEnvio.procedimentosAmbulatoriaisEnvio = procedimentos?.Select(p => 
                new ProcedimentoAmbulatorialEnvio(
                    p.tipoAutorizacao,
                    p.numeroAutorizacao,
                    p.statusLaudo,
                    p.codigoTuss,
                    p.descricaoProcedimento,
                    p.dataExecucaoProcedimento
                )).ToList() ?? new List<ProcedimentoAmbulatorialEnvio>();

            hspAmbulatorialFenretixEnvio.sinaisVitaisAmbulatoriaisEnvio = sinaisVitais?.Select(s => 
                new SinalVitalAmbulatorialEnvio(
                    s.statusSinaisVitais,
                    s.codigoLoincSinaisVitais,
                    s.descricaoCodigoLoinc,
                    s.dataHoraRegistroSinaisVitais,
                    s.valorSinais,
                    s.unidadeMedidaSinaisVitais,
                    s.metodoPosicao
                )).ToList() ?? new List<SinalVitalAmbulatorialEnvio>();

            hspAmbulatorialFenretixEnvio.alergiasAmbulatoriaisEnvio = alergias?.Select(a => 
                new AlergiaAmbulatorialEnvio(
                    a.statusAlergia,
                    a.confirmacaoAlergia,
                    a.categoriaSubstanciaAlergia,
                    a.gravidadeAlergia,
                    a.codigoAlergia,
                    a.descricaoAlergia,
                    a.dataRegistroAlergia,
                    a.siglaVacina,
                    a.dataAplicacaoVacina,
                    a.observacaoVacina
                )).ToList() ?? new List<AlergiaAmbulatorialEnvio>();

            hspAmbulatorialFenretixEnvio.medicamentosAmbulatoriaisEnvio = medicamentos?.Select(m => 
                CriarMedicamentoAmbulatorialEnvio(m)
            ).ToList() ?? new();

            hspAmbulatorialFenretixEnvio.planosCuidadosAmbulatoriaisEnvio = planosCuidado?.Select(p => 
                CriarPlanoCuidadoAmbulatorialEnvio(p)
            ).ToList() ?? new();

            // As on the assistencial side, this status is fixed whatever the loaded data holds.
            hspAmbulatorialFenretixEnvio.statusResumoEvolucaoClinica = "completed";
        }
    }
}
