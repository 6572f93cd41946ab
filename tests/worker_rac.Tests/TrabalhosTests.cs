/*
 * Covers each worker job with a separate scenario. Each test seeds the database through `Dados`
 * and `Banco` and starts the worker as a process with `ProcessoWorker.Executar`. The run ends when
 * a readiness predicate holds or the given time runs out. Assertions then check the captured
 * console output and the rows the worker wrote. The last test calls the FHIR client directly,
 * without the process.
 */
using System.Text.Json;
using worker_rac.Tests.Apoio;

namespace worker_rac.Tests
{
    /// <summary>
    /// Um teste por trabalho de shared/JOBS.md, pelo worker compilado rodando como processo.
    /// </summary>
    public class TrabalhosTests
    {
        /// <summary>
        /// Yesterday at 10:00, so seeded visits fall inside the default search window.
        /// </summary>
        private static readonly DateTime Ontem = DateTime.Today.AddDays(-1).AddHours(10);

        /// <summary>
        /// Readiness predicate: at least the given number of rows in the send table.
        /// </summary>
        private static bool Enviados(int quantidade) => Banco.Contar("res_fenretix") >= quantidade;

        [Fact]
        public void Trabalho1_IniciaPeloAppsettingsEIniEUsaOBancoDoIni()
        {
            Dados.Base();
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            var saida = ProcessoWorker.Executar(_ => Enviados(1));

            Assert.Contains("Realizando ... " + Banco.Servidor, saida);
            Assert.Contains("Worker rac iniciando...", saida);
            Assert.DoesNotContain("[null]", saida);
            // An exact count of one, so stopping at the first send did not hide a duplicate.
            Assert.Equal(1, Banco.Contar("res_fenretix"));
        }

        [Fact]
        public void Trabalho2_CicloDoIniEmMinutosEPeriodoEmDias()
        {
            // RSP_INTER 1 minute and a 10-day period: the OSM from 5 days ago is inside the
            // window, the one from 15 days ago is not.
            Dados.Base(rspInter: "1", rspPeriod: "10", rspPerdma: "D");
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, DateTime.Now.AddDays(-5));
            Dados.Osm(1, 501, 1001, DateTime.Now.AddDays(-15));

            // The predicate never becomes true, so the worker always runs the full 16 seconds.
            var saida = ProcessoWorker.Executar(tempoCiclo: "1", segundos: 16, pronto: _ => false);

            // RSP_INTER = 1 minuto: em 16 s só há o ciclo de 5 s após o início, mesmo com tempociclo 1 s.
            Assert.Equal(1, ProcessoWorker.Ocorrencias(saida, ProcessoWorker.MarcaCiclo));
            var enviados = Banco.Linhas("SELECT rsp_osm_num FROM res_fenretix");
            Assert.Equal(500, Assert.Single(enviados)["rsp_osm_num"]);
        }

        [Fact]
        public void Trabalho3_TemplateDaVersaoDoPin()
        {
            Dados.Base();
            // Moves the configured version to 2 and overwrites every existing template, so only
            // the template seeded for version 2 can produce the expected id.
            Banco.Executar("UPDATE pin SET PIN_VALOR = '2' WHERE PIN_CONFIG = 'RAC_ESTRUTURADA'");
            Banco.Executar("UPDATE TEMPLATE_FENRETIX SET TP_TEMPLATE = 'template-antigo'");
            Dados.Template(2, Dados.TemplateRac);
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            ProcessoWorker.Executar(_ => Enviados(1));

            Assert.Equal("P", Banco.Linhas("SELECT rsp_status FROM res_fenretix")[0]["rsp_status"]);
            Assert.Contains(Dados.TemplateRac, (string)Banco.Linhas("SELECT NWA_XML FROM nwa WHERE NWA_DESCRICAO = 'RAC - ASSISTENCIAL - RETORNO'")[0]["NWA_XML"]);
        }

        [Fact]
        public void Trabalho4_AutenticaUmaVezEReusaOToken()
        {
            Dados.Base();
            Dados.Paciente(1001);
            Dados.Paciente(1002);
            Dados.Osm(1, 500, 1001, Ontem);
            Dados.Osm(1, 501, 1002, Ontem);

            var saida = ProcessoWorker.Executar(_ => Enviados(2));

            // Two sends but one token request; the second send reuses the cached token.
            Assert.Equal(1, ProcessoWorker.Ocorrencias(saida, "Novo token JWT obtido"));
            Assert.Contains("Token JWT em cache ainda é válido", saida);
            Assert.Equal(2, Banco.Linhas("SELECT 1 FROM res_fenretix WHERE rsp_status = 'P'").Count);
        }

        [Fact]
        public void Trabalho5_EnviaRacAssistencial()
        {
            Dados.Base();
            Dados.Paciente(1001);
            Dados.Osm(3, 77, 1001, Ontem);
            Dados.DiagnosticoEPressao(1001, 0, Ontem);

            ProcessoWorker.Executar(_ => Enviados(1));

            var variaveis = Dados.Variaveis("RAC - ASSISTENCIAL");
            Dados.AssertDiagnosticoDoAtendimentoEPressaoEmMmHg(variaveis);
            // The origin id concatenates series 3 and number 77.
            Assert.Equal("377", variaveis.GetProperty("idAtendimentoSistemaOrigem").GetString());
            Assert.Equal("2.16.76.1", variaveis.GetProperty("oidSistemaOrigem").GetString());
            Assert.Equal("7654321", variaveis.GetProperty("cnesExecutor").GetString());
            Assert.Equal("11111111001", variaveis.GetProperty("cpfPaciente").GetString());
            Assert.Equal("Alta clínica", variaveis.GetProperty("descricaoTipodeAltaAtendimento").GetString());
            var registro = Banco.Linhas("SELECT * FROM res_fenretix")[0];
            Assert.Equal(("P", "R", (short)3, 77), ((string)registro["rsp_status"], (string)registro["rsp_perfil"], (short)registro["rsp_osm_serie"], (int)registro["rsp_osm_num"]));
        }

        [Fact]
        public void Trabalho6_EnviaRacAmbulatorial()
        {
            Dados.Base();
            Dados.Paciente(1002);
            Dados.Hsp(1002, 7, Ontem);
            Dados.DiagnosticoEPressao(1002, 7, Ontem);

            ProcessoWorker.Executar(_ => Enviados(1));

            var variaveis = Dados.Variaveis("RAC - Ambulatorial");
            Dados.AssertDiagnosticoDoAtendimentoEPressaoEmMmHg(variaveis);
            // For an HSP visit the origin id concatenates patient 1002 and HSP 7.
            Assert.Equal("10027", variaveis.GetProperty("idAtendimentoSistemaOrigem").GetString());
            Assert.Equal("11111111002", variaveis.GetProperty("cpfPaciente").GetString());
            var registro = Banco.Linhas("SELECT * FROM res_fenretix")[0];
            Assert.Equal(("P", (short)7, 1002), ((string)registro["rsp_status"], (short)registro["rsp_hsp"], (int)registro["rsp_pac"]));
            Assert.NotNull(registro["rsp_dthr_envio"]);
        }

        [Fact]
        public void Trabalho7_RegistraNwaComIdsDoCntENaoReenvia()
        {
            // The NWA counter starts at 41, and RSP_INTER is unset so the appsettings cycle
            // applies.
            Dados.Base(contadorNwa: 41, rspInter: null);
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            // Sem RSP_INTER, o ciclo é o tempociclo em segundos: espera o segundo ciclo terminar.
            var saida = ProcessoWorker.Executar(s => ProcessoWorker.Ocorrencias(s, ProcessoWorker.MarcaCiclo) >= 3, tempoCiclo: "2");

            Assert.True(ProcessoWorker.Ocorrencias(saida, ProcessoWorker.MarcaCiclo) >= 3);
            Assert.Contains("Usando configuração padrão do appsettings", saida);
            var nwa = Banco.Linhas("SELECT NWA_ID, NWA_DESCRICAO FROM nwa ORDER BY NWA_ID");
            // One send allocates two consecutive NWA ids from the counter: 42 for the request and
            // 43 for the return.
            Assert.Equal(new[] { 42, 43 }, nwa.Select(n => (int)n["NWA_ID"]));
            Assert.Equal(43, Banco.Linhas("SELECT CNT_NUM FROM CNT")[0]["CNT_NUM"]);
            // Still a single record after three cycle marks, so the visit was not sent again.
            var registro = Assert.Single(Banco.Linhas("SELECT * FROM res_fenretix"));
            Assert.Equal((42, 43), ((int)registro["rsp_nwa_id_envio"], (int)registro["rsp_nwa_id_retorno"]));
        }

        [Fact]
        public void Trabalho8_BuscaTemplatesPorNomeESuasVariaveis()
        {
            Dados.Base();
            // Uses the FHIR client in-process, without starting the worker.
            var fhir = ServicoFhir.Criar();

            Assert.True(fhir.Autenticar("10"));
            var id = fhir.RetornaIdTemplate(fhir.BuscaTemplates(), "rac_estruturada");
            var variaveis = fhir.BuscaVariaveisTemplates(id);

            Assert.Equal(Dados.TemplateRac, id);
            Assert.Contains("\"oidSistemaOrigem\"", variaveis);
            // An unknown template name yields null, and an unknown template id yields an empty
            // variable string.
            Assert.Null(fhir.RetornaIdTemplate(fhir.BuscaTemplates(), "outro"));
            Assert.Equal("", fhir.BuscaVariaveisTemplates("inexistente"));
        }
    }
}
