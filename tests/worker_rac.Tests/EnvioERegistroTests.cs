/*
 * Each test rebuilds the database through Dados and then either runs the compiled worker as a
 * separate process until a condition on its output or tables holds, or calls FhirService directly.
 * It then checks the log text, the nwa rows and the res_fenretix rows.
 */
using worker_rac.Tests.Apoio;

namespace worker_rac.Tests
{
    /// <summary>
    /// Regras da autenticação, da resposta da API e do registro em nwa e res_fenretix.
    /// </summary>
    public class EnvioERegistroTests
    {
        /// <summary>
        /// Ten o'clock yesterday, inside the period set by the default INI values of 30 "D".
        /// </summary>
        private static readonly DateTime Ontem = DateTime.Today.AddDays(-1).AddHours(10);

        private static List<Dictionary<string, object>> Registros() => Banco.Linhas("SELECT * FROM res_fenretix ORDER BY rsp_pac, rsp_num");

        [Fact]
        public void LoginRecusadoRegistraNwaEPulaOAtendimento()
        {
            // A wrong KEY makes login return 401.
            Dados.Base(chaveApi: "chave-errada");
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            // Stops the worker as soon as the failure is logged, instead of waiting out the time
            // limit.
            var saida = ProcessoWorker.Executar(s => s.Contains("Autenticação FHIR falhou"));

            Assert.Contains("Autenticação FHIR falhou cnv: 10, osmNum: 500", saida);
            var nwa = Banco.Linhas("SELECT NWA_DESCRICAO FROM nwa").Select(l => (string)l["NWA_DESCRICAO"]).ToList();
            Assert.Contains("RAC - Erro Autenticar Api RES-Fenretix", nwa);
            Assert.DoesNotContain("RAC - ASSISTENCIAL", nwa);
            // The attendance is skipped: no res_fenretix row exists for the patient.
            Assert.DoesNotContain(Registros(), r => (int)r["rsp_pac"] == 1001);
        }

        [Fact]
        public void VariavelAusenteGravaStatusEComODiagnosticoDaApi()
        {
            Dados.Base();
            Dados.Paciente(1001);
            // The sector has no str row, so its company data is missing from what the worker
            // sends.
            Dados.Osm(1, 500, 1001, Ontem, setor: "SEM-SETOR");

            // Returns as soon as the first res_fenretix row exists.
            ProcessoWorker.Executar(_ => Banco.Contar("res_fenretix") > 0);

            var registro = Assert.Single(Registros());
            Assert.Equal("E", registro["rsp_status"]);
            // The stored message is the worker's prefix followed by the diagnostic from the API's
            // 422 response.
            Assert.Equal("RAC enviado com ERRO - variável ausente: oidSistemaOrigem", registro["rsp_mensagem"]);
        }

        [Fact]
        public void SemContadorNwaNadaERegistrado()
        {
            Dados.Base(contadorNwa: null);
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            // Waits for the second log entry, so the worker has gone beyond the first lookup.
            var saida = ProcessoWorker.Executar(s => ProcessoWorker.Ocorrencias(s, "Registro não encontrado") >= 2);

            Assert.Contains("Registro não encontrado para cntTipo: NWA", saida);
            Assert.Equal(0, Banco.Contar("nwa"));
            Assert.Equal(0, Banco.Contar("res_fenretix"));
        }

        [Fact]
        public void RespostaSemXDebugIdENovaInstanciaComTokenEmCache()
        {
            Dados.Base();
            // Responses come back without x-debug-id.
            var fhir = ServicoFhir.Criar(new HttpClient(new ServicoFhir.SemXDebugId()));

            Assert.True(fhir.Autenticar("10"));
            Assert.Contains(Dados.TemplateRac, fhir.BuscaTemplates());
            // An empty model leads to an empty return value, and the call still writes a
            // res_fenretix row with status "E".
            Assert.Equal("", fhir.ExecutaTemplateAssistencial(Dados.TemplateRac, new worker_rac.Modelo.OsmAssitencialFenretixEnvio(), 1, 500, 1001));
            Assert.Equal("E", Assert.Single(Registros())["rsp_status"]);

            // Uma instância nova, com o token estático já em cache, carrega a própria URL.
            var nova = ServicoFhir.Criar();
            Assert.True(nova.Autenticar("10"));
            Assert.Contains(Dados.TemplateRac, nova.BuscaTemplates());
        }

        [Fact]
        public void RspNumContaPorPaciente()
        {
            Dados.Base();
            Dados.Paciente(1001);
            // An earlier row for the same patient with number 5, tied to an HSP rather than to
            // this OSM.
            Dados.ResFenretix(1001, 5, "P", hsp: 3);
            Dados.Osm(1, 500, 1001, Ontem);

            ProcessoWorker.Executar(_ => Banco.Contar("res_fenretix") > 1);

            var novo = Registros().Last();
            // The new row takes 5 + 1 = 6, counted per patient, and points to OSM 500.
            Assert.Equal((6, 500, "P"), ((int)novo["rsp_num"], (int)novo["rsp_osm_num"], (string)novo["rsp_status"]));
        }
    }
}
