/*
 * Fills the freshly recreated test database with the rows each test needs. Base must run first: it
 * recreates the database, then inserts the INI period rows, the NWA counter, covenant "10" linked
 * through integration unit 1 to the RESFENRETIX pin settings, the RAC template version and the
 * company, sector and procedure records. The other helpers add patients, OSM attendances with
 * their FLE record, HSP treatments, a diagnosis with blood pressure and earlier res_fenretix rows.
 * Variaveis reads back the variables the worker stored in nwa, and the assert helper checks them.
 */
using System.Text.Json;

namespace worker_rac.Tests.Apoio
{
    /// <summary>
    /// Dados de cada teste: o convênio "10" integrado ao RES Fenretix (API stand-in em 127.0.0.1:5081),
    /// o template RAC, o contador NWA e os cadastros que as consultas juntam; e atendimentos OSM e HSP.
    /// </summary>
    public static class Dados
    {
        /// <summary>
        /// Template id recorded in TEMPLATE_FENRETIX and expected in the template list that
        /// FhirService returns.
        /// </summary>
        public const string TemplateRac = "rac-estruturada-v1";

        /// <summary>
        /// Passing null for any of the optional values skips that row. Tests use this to run the
        /// worker without the NWA counter or without an INI setting.
        /// </summary>
        public static void Base(string chaveApi = "chave-local-rac", int? contadorNwa = 0, string rspInter = "1",
            string rspPeriod = "30", string rspPerdma = "D")
        {
            Banco.Recriar();
            if (rspInter != null) Banco.Inserir("INI", new { INI_ING_COD = "SMART", INI_COD = "RSP_INTER", INI_VALOR = rspInter });
            if (rspPeriod != null) Banco.Inserir("INI", new { INI_ING_COD = "SMART", INI_COD = "RSP_PERIOD", INI_VALOR = rspPeriod });
            if (rspPerdma != null) Banco.Inserir("INI", new { INI_ING_COD = "SMART", INI_COD = "RSP_PERDMA", INI_VALOR = rspPerdma });
            // Series-0 NWA counter, starting at contadorNwa. With the default 0, the nwa ids in
            // PaginacaoTests come out as 1 to 6.
            if (contadorNwa != null) Banco.Inserir("CNT", new { CNT_TIPO = "NWA", CNT_SERIE = 0, CNT_NUM = contadorNwa });

            // Links covenant "10" to integration unit "1". The uin and pin rows below use the same
            // unit code "1".
            Convenio("10", "1");
            Banco.Inserir("its", new { its_codigo = "RESFENRETIX", its_ativo = "S" });
            Banco.Inserir("uin", new { uin_cod = 1, uin_its_cod = "RESFENRETIX", uin_gcc_cod = "1", uin_ativo = "S" });
            // URL_GENERICA ends in "/", which the worker joins to "/api/v1/..." to form
            // "//api/v1/...". KEY is the x-api-key that login checks, so chaveApi "chave-errada"
            // makes login fail.
            foreach (var (config, valor) in new[] { ("URL_GENERICA", "http://127.0.0.1:5081/"), ("KEY", chaveApi),
                ("CLIENT_KEY", "cliente"), ("CLIENT_SECRET", "segredo"), ("OID", "2.16.76.1"), ("RAC_ESTRUTURADA", "1") })
                Banco.Inserir("pin", new { PIN_INT_COD = "RESFENRETIX", PIN_CONFIG = config, PIN_VALOR = valor, PIN_GR_SES = 0, PIN_DTHR_ALT = DateTime.Now, pin_gcc_cod = "1" });
            Template(1, TemplateRac);

            Banco.Inserir("emp", new { emp_cod = 1, EMP_CNES = "7654321" });
            Banco.Inserir("str", new { str_cod = "S0", str_emp_cod = 1 });
            // S1 has no company of its own; it reaches company 1 and its CNES only through parent
            // sector S0.
            Banco.Inserir("str", new { str_cod = "S1", str_str_cod = "S0" });
            Banco.Inserir("HSP_PROCED", new { HSP_P_COD = "P1", hsp_p_cod_res = "01", HSP_P_DESCR = "Demanda espontânea" });
        }

        public static void Convenio(string codigo, string uin)
        {
            Banco.Inserir("CNV", new { CNV_COD = codigo, cnv_ind_guia_item = "S" });
            Banco.Inserir("cnv_parm", new { cnv_p_cnv_cod = codigo, cnv_p_id = "INTEGRACAO_RES", cnv_p_valor = uin });
        }

        public static void Template(int versao, string id) =>
            Banco.Inserir("TEMPLATE_FENRETIX", new { TP_PIN_INT_COD = "RESFENRETIX", TP_PIN_CONFIG = "RAC_ESTRUTURADA", TP_VERSAO = versao, TP_TEMPLATE = id, TP_DTHR = DateTime.Now });

        /// <summary>
        /// The CPF is derived from the record number: patient 1001 gets "11111111001".
        /// </summary>
        public static void Paciente(int registro) =>
            Banco.Inserir("PAC", new { PAC_REG = registro, PAC_NUMCPF = "1111111" + registro, PAC_ALT = 170.0, pac_peso = 70.0 });

        /// <summary>Atendimento OSM assistencial com a ficha (FLE) no status dado.</summary>
        public static void Osm(short serie, int numero, int paciente, DateTime data, string convenio = "10",
            string statusFle = "X", string setor = "S1")
        {
            // Defaults are covenant "10", sector S1, CID J18 and procedure P1, all of which Base
            // or DiagnosticoEPressao create. A different setor leaves the sector without a str
            // row.
            Banco.Inserir("OSM", new { OSM_SERIE = serie, OSM_NUM = numero, OSM_CNV = convenio, OSM_PAC = paciente, OSM_DTHR = data,
                osm_atend = "ASS", osm_str = setor, osm_mod_assis = "01", osm_ind_urg = "N", osm_tiss_tipo_saida = "5",
                OSM_CID_COD = "J18", osm_hsp_p_cod = "P1" });
            // FLE starts at the attendance time and ends one hour later. Its status defaults to
            // "X", the value the selection keeps.
            Banco.Inserir("FLE", new { fle_osm_serie = serie, fle_osm_num = numero, FLE_STATUS = statusFle, fle_dthr_atendimento = data, fle_dthr_final = data.AddHours(1) });
        }

        /// <summary>Tratamento ambulatorial HSP ('T', 'AM').</summary>
        public static void Hsp(int paciente, short numero, DateTime data, string tratInt = "T", string modalidade = "AM")
        {
            // Defaults tratInt "T" and modalidade "AM" are the combination the selection keeps.
            // PaginacaoTests changes one of them to test exclusion.
            Banco.Inserir("HSP", new { HSP_PAC = paciente, HSP_NUM = numero, HSP_CNV = "10", HSP_DTHRE = data, hsp_dthra = data.AddHours(1),
                hsp_trat_int = tratInt, hsp_modalidade = modalidade, hsp_str_cod = "S1", hsp_mod_ass = "01", hsp_tipo = "E",
                hsp_hsp_p_cod = "P1", hsp_tpa = "M", hsp_tiss_tipo_saida = "5", hsp_mde = 20 });
        }

        /// <summary>As variáveis do RAC enviado, lidas de volta da linha de nwa com essa descrição.</summary>
        public static JsonElement Variaveis(string descricao) =>
            JsonDocument.Parse((string)Banco.Linhas("SELECT NWA_XML FROM nwa WHERE NWA_DESCRICAO = @d", ("@d", descricao))[0]["NWA_XML"])
                .RootElement.GetProperty("variables");

        /// <summary>O único diagnóstico do paciente e uma pressão arterial, no atendimento (HSP, ou 0 para o OSM).</summary>
        public static void DiagnosticoEPressao(int paciente, short hsp, DateTime data)
        {
            // J18 matches OSM_CID_COD in Osm, so the attendance CID has a CID row.
            Banco.Inserir("CID", new { CID_COD = "J18", CID_TIP = "X", CID_NOME = "Pneumonia" });
            // PDG_HSP ties the diagnosis to the HSP number, or to 0 for an OSM attendance.
            Banco.Inserir("PDG", new { PDG_PAC = paciente, PDG_NUM = 1, PDG_CID = "J18", PDG_TIP = "X", PDG_STAT = "A", pdg_principal = "N",
                pdg_pri = 1, pdg_dthr_reg = data, PDG_HSP = hsp });
            // Systolic 120 and diastolic 80, stored without units.
            Banco.Inserir("CTL", new { CTL_PAC = paciente, CTL_HSP = hsp, CTL_DTHR = data, ctl_dthr_reg = data, ctl_tas = 120.0, ctl_tad = 80.0 });
        }

        public static void AssertDiagnosticoDoAtendimentoEPressaoEmMmHg(JsonElement variaveis)
        {
            // Single fails unless there is exactly one clinical condition.
            var diagnostico = Xunit.Assert.Single(variaveis.GetProperty("condicoesClinicas").EnumerateArray());
            Xunit.Assert.Equal("Encounter Diagnosis", diagnostico.GetProperty("tipoDiagnostico").GetString());
            // 8480-6 and 8462-4 are the LOINC codes for systolic and diastolic blood pressure.
            var pressoes = variaveis.GetProperty("sinaisVitais").EnumerateArray()
                .Where(s => s.GetProperty("codigoLoincSinaisVitais").GetString() is "8480-6" or "8462-4");
            // Requires exactly two such entries, both in the UCUM unit mm[Hg].
            Xunit.Assert.Equal(new[] { "mm[Hg]", "mm[Hg]" }, pressoes.Select(s => s.GetProperty("unidadeMedidaSinaisVitais").GetString()));
        }

        /// <summary>
        /// Only one link is meant to be given: either hsp, or the osmSerie and osmNum pair. The
        /// others stay NULL.
        /// </summary>
        public static void ResFenretix(int paciente, int numero, string status, short? osmSerie = null, int? osmNum = null, short? hsp = null) =>
            Banco.Inserir("res_fenretix", new { rsp_pac = paciente, rsp_num = numero, rsp_hsp = hsp, rsp_osm_serie = osmSerie, rsp_osm_num = osmNum,
                rsp_status = status, rsp_usr_login = "ALNORA", rsp_perfil = "R" });
    }
}
