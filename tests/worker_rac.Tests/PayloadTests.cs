/*
 * Runs the compiled worker once for the whole class and checks how rows it reads are mapped into
 * the JSON payloads it stores. The `Ciclo` fixture seeds one OSM-based assistencial visit for
 * patient 1001 and one HSP-based ambulatorial visit for patient 1002, dated yesterday. It adds
 * records from both yesterday and three days earlier, so the tests can tell that only same-day
 * rows reach the payload. It then reads the two stored variable sets back. Each test only inspects
 * those parsed JSON elements.
 */
using System.Text.Json;
using worker_rac.Tests.Apoio;

namespace worker_rac.Tests
{
    /// <summary>
    /// Mapeamentos do payload enviado (lido de volta em nwa) e os filtros de mesmo dia dos conjuntos
    /// assistenciais. Um único ciclo do worker com um OSM e um HSP.
    /// </summary>
    public class PayloadTests : IClassFixture<PayloadTests.Ciclo>
    {
        /// <summary>
        /// xUnit builds this fixture once and shares it with every test in the class, so the
        /// seeding and the single worker run in the constructor happen one time.
        /// </summary>
        public class Ciclo
        {
            public JsonElement Assistencial;
            public JsonElement Ambulatorial;

            public Ciclo()
            {
                // Fixing the hour at 10:00 keeps every "same day" timestamp inside yesterday
                // whatever time the suite runs; `antes` is three days earlier and always falls
                // outside.
                var ontem = DateTime.Today.AddDays(-1).AddHours(10);
                var antes = ontem.AddDays(-3);
                Dados.Base();
                Dados.Paciente(1001);
                Dados.Paciente(1002);
                Dados.Osm(1, 500, 1001, ontem);
                Dados.Hsp(1002, 7, ontem);

                // Verbatim string with one backslash; the payload is expected to carry it doubled.
                Banco.Inserir("CID", new { CID_COD = "J18", CID_TIP = "X", CID_NOME = @"Pneumonia \ viral" });
                var pdg = 0;
                // Five diagnoses with conduct statuses A, N, R, Z and A, the last dated three days
                // back. Only the first four are expected in both condicoesClinicas and
                // planoCuidados.
                foreach (var (status, data) in new[] { ("A", ontem), ("N", ontem), ("R", ontem), ("Z", ontem), ("A", antes) })
                {
                    Banco.Inserir("PDG", new { PDG_PAC = 1001, PDG_NUM = ++pdg, PDG_CID = "J18", PDG_TIP = "X", PDG_STAT = "A", pdg_principal = "N",
                        pdg_pri = 1, pdg_dthr_reg = data, PDG_HSP = 0 });
                    Banco.Inserir("DPD", new { DPD_PAC_REG = 1001, DPD_PDG_NUM = pdg, dpd_tipo = "CON", dpd_descr = "Conduta " + pdg,
                        dpd_tipo_cons_res = "01", dpd_conduta_status = status });
                }
                Banco.Inserir("CTL", new { CTL_PAC = 1001, CTL_DTHR = ontem, ctl_dthr_reg = ontem, ctl_temp = 36.5 });
                Banco.Inserir("CTL", new { CTL_PAC = 1001, CTL_DTHR = antes, ctl_dthr_reg = antes, ctl_temp = 39.0 });

                Banco.Inserir("PSV", new { PSV_COD = 20, PSV_TIPO = "M", psv_cpf = "22233344455", psv_crm = 999, psv_nome = " Ana " });
                Banco.Inserir("mat", new { mat_cod = "M1" });
                Banco.Inserir("cad_catmat", new { cad_catmat_cod = "BR1", cad_catmat_princ_atv = "Dipirona", cad_catmat_formfarm = "Comprimido" });
                Banco.Inserir("und_med_rnds", new { und_med_rnds_cod = 1 });
                Banco.Inserir("bun", new { bun_cod = "CP", bun_und_med_rnds_cod = 1 });
                Banco.Inserir("bul", new { bul_med = 1, bul_mat_cod = "M1", bul_catmat_cod = "BR1", bul_unid = "CP" });
                Banco.Inserir("via_rnds", new { via_rnds_cod = "VO", via_rnds_descricao = "Oral" });
                Banco.Inserir("bvi", new { bvi_cod = 1, bvi_via_rnds_cod = "VO" });
                // Prescriptions: type M with a CR/LF text and 3 days of treatment, type X without
                // duration, and an older one that must be filtered out by date.
                foreach (var (numero, tipo, data, texto, duracao) in new[] { (1, "M", ontem, "Dipirona\r\n1 cp", 3), (2, "X", ontem, "Dipirona", 0), (3, "M", antes, "Antiga", 0) })
                    Banco.Inserir("psc", new { psc_pac = 1001, psc_hsp = 0, psc_num = numero, psc_tip = tipo, psc_med = 20, psc_dhini = data,
                        psc_cod = "M1", psc_via = 1, psc_txt = texto, psc_dur_trat = duracao });

                // A second OSM for patient 1002 tied to HSP 7 with an exam released the same day;
                // its procedure is expected in the ambulatorial payload.
                Banco.Inserir("OSM", new { OSM_SERIE = 2, OSM_NUM = 600, OSM_CNV = "10", OSM_PAC = 1002, OSM_DTHR = ontem, osm_atend = "AMB", osm_hsp_num = 7 });
                Banco.Inserir("GIH", new { gih_pac_reg = 1002, gih_hsp_num = 7 });
                Banco.Inserir("SMM", new { SMM_OSM_SERIE = 2, SMM_OSM = 600, SMM_NUM = 1, SMM_TPCOD = "LAB", SMM_COD = "HEM", smm_ctle_cnv = "G1", smm_pre_ccv = "40304361", smm_tab_cod = "T1" });
                Banco.Inserir("RCL", new { RCL_OSM_SERIE = 2, RCL_OSM = 600, RCL_SMM = 1, RCL_TPCOD = "LAB", RCL_COD = "HEM", RCL_STAT = "L", rcl_dthr = ontem });
                Banco.Inserir("smk", new { smk_tipo = "LAB", smk_cod = "HEM", smk_nome = "Hemograma" });
                // The CR and LF each become a space and the trailing tab disappears, giving
                // "Hemograma  completo".
                Banco.Inserir("pre", new { pre_smk_tipo = "LAB", pre_smk_cod = "HEM", pre_tab_cod = "T1", pre_cnv_descr = "Hemograma\r\ncompleto\t" });

                // Waits for two sent records, one per visit, before reading the payloads.
                ProcessoWorker.Executar(_ => Banco.Contar("res_fenretix") >= 2);
                Assistencial = Dados.Variaveis("RAC - ASSISTENCIAL");
                Ambulatorial = Dados.Variaveis("RAC - Ambulatorial");
            }
        }

        private readonly Ciclo ciclo;

        public PayloadTests(Ciclo ciclo) => this.ciclo = ciclo;

        /// <summary>
        /// Projects one field of every element of an assistencial array to text, in payload order;
        /// `ToString` also turns numeric fields into text.
        /// </summary>
        private IEnumerable<string> Valores(string conjunto, string campo) =>
            ciclo.Assistencial.GetProperty(conjunto).EnumerateArray().Select(e => e.GetProperty(campo).ToString());

        [Fact]
        public void PrescricaoTipoMEOrderEAsOutrasFillerOrderComDuracaoNoTexto()
        {
            // M maps to "order" and X to "filler-order"; the third prescription is absent because
            // of its date.
            Assert.Equal(new[] { "order", "filler-order" }, Valores("medicamentos", "tipoPrescricao"));
            // Each of \r and \n becomes a space, and duration 3 appends " Por 3 dias."; duration 0
            // appends nothing.
            Assert.Equal(new[] { "Dipirona  1 cp Por 3 dias.", "Dipirona" }, Valores("medicamentos", "posologiaPrescricao"));
            // The id joins patient, HSP and prescription number: 1001, 0 and 1 give "1001.0.1".
            Assert.Equal(new[] { "1001.0.1", "1001.0.2" }, Valores("medicamentos", "idPrescricao"));
            // The prescriber name " Ana " is trimmed.
            Assert.Equal("Ana", Valores("medicamentos", "nomeMedicoAssinante1Prescricao").First());
        }

        [Fact]
        public void StatusDoPlanoDeCuidados()
        {
            // A→active, N→revoked, R→completed, Z→unknown; the fifth, older diagnosis is excluded.
            Assert.Equal(new[] { "active", "revoked", "completed", "unknown" }, Valores("planoCuidados", "statusPlanoCuidados"));
        }

        [Fact]
        public void ConjuntosAssistenciaisSoDoDiaDoAtendimento()
        {
            Assert.Equal(4, ciclo.Assistencial.GetProperty("condicoesClinicas").GetArrayLength());
            // Com outros diagnósticos do paciente, cada um é item da lista de problemas.
            Assert.All(Valores("condicoesClinicas", "tipoDiagnostico"), t => Assert.Equal("Problem List Item", t));
            // Altura e peso vêm do PAC na linha de CTL do dia; a temperatura de outro dia fica de fora.
            Assert.Equal(new[] { "170", "70", "36.5" }, Valores("sinaisVitais", "valorSinais"));
        }

        [Fact]
        public void BarraInvertidaDoDiagnosticoDuplicada()
        {
            Assert.All(Valores("condicoesClinicas", "descricaoDiagnosticoCID"), d => Assert.Equal(@"Pneumonia \\ viral", d));
        }

        [Fact]
        public void QuebrasDeLinhaDoProcedimentoAmbulatorialViramEspaco()
        {
            var procedimento = Assert.Single(ciclo.Ambulatorial.GetProperty("procedimentos").EnumerateArray());
            Assert.Equal("Hemograma  completo", procedimento.GetProperty("descricaoProcedimento").GetString());
            Assert.Equal("G1", procedimento.GetProperty("numeroAutorizacao").GetString());
        }
    }
}
