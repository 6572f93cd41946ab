/*
 * Runs the worker once, in a class fixture shared by both tests, over a database holding one case
 * per selection rule. The cases are a covenant that is not integrated, an FLE that is not "X",
 * earlier rows with status "P", "E" and "R", a new OSM, and HSP rows with the wrong tratInt, the
 * wrong modalidade and valid values. The fixture then loads res_fenretix and the nwa ids, and the
 * tests only read these lists.
 */
using worker_rac.Tests.Apoio;

namespace worker_rac.Tests
{
    /// <summary>
    /// Quais atendimentos as consultas de paginação escolhem: convênio integrado, ficha 'X',
    /// tratamento 'T' de modalidade 'AM' e ainda não enviados (ou com res_fenretix em status 'R').
    /// Um único ciclo do worker sobre todos os casos.
    /// </summary>
    public class PaginacaoTests : IClassFixture<PaginacaoTests.Ciclo>
    {
        public class Ciclo
        {
            public List<Dictionary<string, object>> Registros;
            public List<int> Nwa;

            public Ciclo()
            {
                var ontem = DateTime.Today.AddDays(-1).AddHours(10);
                Dados.Base();
                // Covenant "20" points to unit "0", which has no uin row.
                Dados.Convenio("20", "0");
                foreach (var paciente in new[] { 1001, 1002, 1003, 1004, 1005, 1006, 2001, 2002, 2003 })
                    Dados.Paciente(paciente);
                Dados.Osm(1, 501, 1001, ontem, convenio: "20");
                Dados.Osm(1, 502, 1002, ontem, statusFle: "A");
                Dados.Osm(1, 503, 1003, ontem);
                // Earlier rows with status "P" and "E" keep OSMs 503 and 504 out, while status "R"
                // puts 505 back in.
                Dados.ResFenretix(1003, 1, "P", osmSerie: 1, osmNum: 503);
                Dados.Osm(1, 504, 1004, ontem);
                Dados.ResFenretix(1004, 1, "E", osmSerie: 1, osmNum: 504);
                Dados.Osm(1, 505, 1005, ontem);
                Dados.ResFenretix(1005, 1, "R", osmSerie: 1, osmNum: 505);
                Dados.Osm(1, 506, 1006, ontem);
                Dados.Hsp(2001, 1, ontem, tratInt: "I");
                Dados.Hsp(2002, 2, ontem, modalidade: "IN");
                Dados.Hsp(2003, 3, ontem);

                // Stops when three rows have a send id: OSM 505, OSM 506 and HSP 3.
                ProcessoWorker.Executar(_ => Banco.Linhas("SELECT 1 FROM res_fenretix WHERE rsp_nwa_id_envio IS NOT NULL").Count >= 3);
                Registros = Banco.Linhas("SELECT * FROM res_fenretix ORDER BY rsp_pac, rsp_num");
                Nwa = Banco.Linhas("SELECT NWA_ID FROM nwa ORDER BY NWA_ID").Select(n => (int)n["NWA_ID"]).ToList();
            }
        }

        private readonly Ciclo ciclo;

        public PaginacaoTests(Ciclo ciclo) => this.ciclo = ciclo;

        private IEnumerable<int> PacientesEnviados() =>
            ciclo.Registros.Where(r => r["rsp_nwa_id_envio"] != null).Select(r => (int)r["rsp_pac"]);

        [Fact]
        public void SoEnviaConvenioIntegradoComFichaXENaoEnviados()
        {
            // Ordered by rsp_pac because Registros is sorted that way.
            Assert.Equal(new[] { 1005, 1006, 2003 }, PacientesEnviados());
            // OSM e HSP do mesmo ciclo: cada linha de nwa é de um res_fenretix, sem id repetido.
            var nomeados = ciclo.Registros.Where(r => r["rsp_nwa_id_envio"] != null)
                .SelectMany(r => new[] { (int)r["rsp_nwa_id_envio"], (int)r["rsp_nwa_id_retorno"] }).Order();
            // The NWA counter starts at 0, so three sends produce ids 1 to 6 with no gaps.
            Assert.Equal(Enumerable.Range(1, 6), ciclo.Nwa);
            // After sorting, the send and return ids of the three sent rows are exactly the nwa
            // ids, each used once.
            Assert.Equal(ciclo.Nwa, nomeados);
        }

        [Fact]
        public void ReenvioDeStatusRAtualizaOMesmoRegistro()
        {
            var registro = Assert.Single(ciclo.Registros, r => (int)r["rsp_pac"] == 1005);
            // Patient 1005 still has one row with number 1, now with status "P", so no second row
            // was added.
            Assert.Equal((1, "P"), ((int)registro["rsp_num"], (string)registro["rsp_status"]));
        }
    }
}
