/*
 * Runs the compiled worker under different appsettings and INI values, and with different INI
 * period rows, then checks the log output and the rows written. Together the cases cover password
 * precedence, an unknown tipoBanco, a failing cycle, a cycle that outlasts its timer and the
 * choice of search period.
 */
using worker_rac.Tests.Apoio;

namespace worker_rac.Tests
{
    /// <summary>
    /// Regras do início (INI SMART, tipoBanco) e do período de busca de cada ciclo.
    /// </summary>
    public class InicioECicloTests
    {
        /// <summary>
        /// Ten o'clock yesterday, inside the default 30-day period.
        /// </summary>
        private static readonly DateTime Ontem = DateTime.Today.AddDays(-1).AddHours(10);

        [Fact]
        public void ELogPassTemPrecedenciaSobreLogPass()
        {
            Dados.Base();
            Dados.Paciente(1001);
            Dados.Osm(1, 500, 1001, Ontem);

            // "worker_rac" codificado no esquema do INI (chave MWA), gravado em Latin-1.
            ProcessoWorker.Executar(_ => Banco.Contar("res_fenretix") > 0, logPass: "senha-errada",
                eLogPass: "\u00C4\u00C6\u00B3\u00B8\u00BC\u00B3\u00AC\u00C9\u00A2\u00B0");

            // A row can only exist if the worker connected, and LogPass is wrong, so the password
            // came from ELogPass.
            Assert.Equal(1, Banco.Contar("res_fenretix"));
        }

        [Fact]
        public void TipoBancoDesconhecidoFalhaAoResolverOContexto()
        {
            Dados.Base();

            // No cycle marker appears, so Executar runs until the 15-second limit or until the
            // worker exits.
            var saida = ProcessoWorker.Executar(tipoBanco: "MySql", segundos: 15);

            Assert.Contains("Database não suportado.", saida);
            Assert.DoesNotContain(ProcessoWorker.MarcaCiclo, saida);
        }

        [Fact]
        public void FalhaNumCicloNaoEncerraOWorker()
        {
            // Runs without the RSP_INTER row.
            Dados.Base(rspInter: null);
            // Without FLE, the selection query fails inside every cycle.
            Banco.Executar("DROP TABLE FLE");

            // With a 1-second cycle, a second marker shows that the worker kept running after the
            // first failure.
            var saida = ProcessoWorker.Executar(s => ProcessoWorker.Ocorrencias(s, ProcessoWorker.MarcaCiclo) >= 2, tempoCiclo: "1");

            Assert.Contains("Falha ao enviar RAC Assistencial / Ambulatorial", saida);
            Assert.True(ProcessoWorker.Ocorrencias(saida, ProcessoWorker.MarcaCiclo) >= 2);
        }

        [Fact]
        public void CicloMaisLongoQueOPeriodoNaoReenvia()
        {
            Dados.Base(rspInter: null);
            for (var numero = 1; numero <= 30; numero++)
            {
                Dados.Paciente(1000 + numero);
                Dados.Osm(1, numero, 1000 + numero, Ontem);
            }

            // Ciclo de 1 s, menor que o tempo de enviar os 30: as chamadas do timer durante o envio são puladas.
            var saida = ProcessoWorker.Executar(_ => Banco.Contar("res_fenretix") >= 30, segundos: 60, tempoCiclo: "1");

            // All 30 attendances go out in one batch.
            Assert.Equal(1, ProcessoWorker.Ocorrencias(saida, "Processando lote"));
            // Two nwa rows per attendance, 30 × 2 = 60, matching the send and return ids that each
            // res_fenretix row keeps.
            Assert.Equal(60, Banco.Contar("nwa"));
        }

        /// <summary>
        /// Each row gives the RSP_PERIOD value, the RSP_PERDMA unit, how many days before today
        /// DataIni falls (0 for none), and the OSM numbers expected as sent. OSM 540 is 40 days old
        /// and OSM 900 is 400 days old. For example, "2","M" reaches 540 but not 900, lowercase "a"
        /// reaches both, and "2","D" reaches neither. With "0" or an unknown unit, a 60-day DataIni
        /// reaches only 540, and with no DataIni nothing is sent.
        /// </summary>
        [Theory]
        [InlineData("2", "M", 0, new[] { 540 })]
        [InlineData("2", "a", 0, new[] { 540, 900 })]
        [InlineData("2", "D", 0, new int[0])]
        [InlineData("0", "D", 60, new[] { 540 })]
        [InlineData("3", "X", 60, new[] { 540 })]
        [InlineData("0", "D", 0, new int[0])]
        public void PeriodoDoIniOuDataIniOuTrintaDias(string periodo, string tipo, int diasDataIni, int[] enviados)
        {
            Dados.Base(rspPeriod: periodo, rspPerdma: tipo);
            Dados.Paciente(1001);
            Dados.Osm(1, 540, 1001, DateTime.Now.AddDays(-40));
            Dados.Osm(1, 900, 1001, DateTime.Now.AddDays(-400));

            // When nothing is expected there is no stop condition, so Executar waits for the first
            // cycle marker plus six seconds.
            ProcessoWorker.Executar(enviados.Length > 0 ? _ => Banco.Contar("res_fenretix") >= enviados.Length : null, dataIni: diasDataIni == 0 ? "" : DateTime.Now.AddDays(-diasDataIni).ToString("yyyy-MM-dd"));

            // Compared in ascending OSM order.
            Assert.Equal(enviados, Banco.Linhas("SELECT rsp_osm_num FROM res_fenretix ORDER BY rsp_osm_num").Select(l => (int)l["rsp_osm_num"]));
        }
    }
}
