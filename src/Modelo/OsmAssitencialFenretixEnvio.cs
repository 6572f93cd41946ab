/*
 * Builds the body for an assistential care record. A caller fills the [JsonIgnore] header
 * properties and the item lists, then calls PopularVariables, which copies them into the variables
 * dictionary under fixed keys. System.Text.Json writes only variables, sendToCallbackUrl and
 * callbackUrl, so the typed properties reach the output only through that dictionary.
 * PopularVariables must run after the scalar fields are set, because later changes to them are not
 * reflected. The lists are shared by reference, so items added later still appear.
 */
using System.Text.Json.Serialization;

namespace worker_rac.Modelo
{
    public class OsmAssitencialFenretixEnvio
    {
        /// <summary>
        /// Starts empty and is filled by PopularVariables. A repeated call overwrites the same keys
        /// instead of adding duplicates.
        /// </summary>
        public Dictionary<string, object> variables { get; set; }

        /// <summary>
        /// The constructor sets this to false and callbackUrl to an empty string; both are
        /// serialized as they are.
        /// </summary>
        public bool sendToCallbackUrl { get; set; }

        public string callbackUrl { get; set; }

        /// <summary>
        /// [JsonIgnore] keeps this field and each header field below out of the body; their values
        /// travel only as entries in variables.
        /// </summary>
        [JsonIgnore]
        public string oidSistemaOrigem { get; set; }

        [JsonIgnore]
        public string idAtendimentoSistemaOrigem { get; set; }

        [JsonIgnore]
        public string cnesExecutor { get; set; }

        [JsonIgnore]
        public string tipoPerfilDocumento { get; set; }

        [JsonIgnore]
        public string statusPerfilDocumento { get; set; }

        [JsonIgnore]
        public string modalidadeAssistencial { get; set; }

        [JsonIgnore]
        public string cpfPaciente { get; set; }

        /// <summary>
        /// This is a DateTime?, so if it is never set, a null goes into variables. The start and
        /// end times below are non-nullable and default to DateTime.MinValue.
        /// </summary>
        [JsonIgnore]
        public DateTime? dataAtendimento { get; set; }

        [JsonIgnore]
        public string descricaoPerfilDocumento { get; set; }

        [JsonIgnore]
        public string statusAtendimento { get; set; }

        [JsonIgnore]
        public string tipoAtendimento { get; set; }

        [JsonIgnore]
        public string caraterAtendimento { get; set; }

        [JsonIgnore]
        public DateTime dataHoraInicioAtendimento { get; set; }

        [JsonIgnore]
        public DateTime dataHoraFimAtendimento { get; set; }

        [JsonIgnore]
        public string procedenciaAtendimento { get; set; }

        [JsonIgnore]
        public string descricaoProcedenciaAtendimento { get; set; }

        [JsonIgnore]
        public string descricaoTipodeAltaAtendimento { get; set; }

        [JsonIgnore]
        public string tipodeAltaAtendimento { get; set; }

        [JsonIgnore]
        public List<ProfissionalAssistencialEnvio> profissionaisAssistenciaisEnvio { get; set; } // array de valores

        /// <summary>
        /// This list is sent under the key "condicoesClinicas", not under its own property name.
        /// </summary>
        [JsonIgnore]
        public List<DiagnosticoAssistencialEnvio> diagnosticosAssistenciaisEnvio { get; set; }

        [JsonIgnore]
        public List<ProcedimentoAssistencialEnvio> procedimentosAssistenciaisEnvio { get; set; } // array de valores

        [JsonIgnore]
        public string statusResumoEvolucaoClinica { get; set; }

        [JsonIgnore]
        public List<SinalVitalAssistencialEnvio> sinaisVitaisAssistenciaisEnvio { get; set; }

        [JsonIgnore]
        public List<AlergiaAssistencialEnvio> alergiasAssistenciaisEnvio { get; set; }

        [JsonIgnore]
        public List<MedicamentoAssistencialEnvio> medicamentosAssistenciaisEnvio { get; set; }

        [JsonIgnore]
        public List<PlanoCuidadoAssistencialEnvio> planosCuidadosAssistenciaisEnvio { get; set; }

        /// <summary>
        /// Every list starts empty, so PopularVariables never stores a null list and callers can
        /// call Add without checks. The string header fields stay null until set.
        /// </summary>
        public OsmAssitencialFenretixEnvio()
        {
            variables = new Dictionary<string, object>();
            sendToCallbackUrl = false;
            callbackUrl = string.Empty;
            profissionaisAssistenciaisEnvio = new List<ProfissionalAssistencialEnvio>();
            diagnosticosAssistenciaisEnvio = new List<DiagnosticoAssistencialEnvio>();
            procedimentosAssistenciaisEnvio = new List<ProcedimentoAssistencialEnvio>();
            sinaisVitaisAssistenciaisEnvio = new List<SinalVitalAssistencialEnvio>();
            alergiasAssistenciaisEnvio = new List<AlergiaAssistencialEnvio>();
            medicamentosAssistenciaisEnvio = new List<MedicamentoAssistencialEnvio>();
            planosCuidadosAssistenciaisEnvio = new List<PlanoCuidadoAssistencialEnvio>();

        }

        /// <summary>
        /// Writes 19 scalar fields and 7 lists, so variables ends with 26 entries. A null field
        /// still gets its key, with a null value. Because the dictionary values are typed object,
        /// each list item is serialized by its runtime type.
        /// </summary>
        public void PopularVariables()
        {
            variables["oidSistemaOrigem"] = oidSistemaOrigem;
            variables["idAtendimentoSistemaOrigem"] = idAtendimentoSistemaOrigem;
            variables["cnesExecutor"] = cnesExecutor;
            variables["tipoPerfilDocumento"] = tipoPerfilDocumento;
            variables["statusPerfilDocumento"] = statusPerfilDocumento;

            variables["modalidadeAssistencial"] = modalidadeAssistencial;
            variables["cpfPaciente"] = cpfPaciente;
            variables["dataAtendimento"] = dataAtendimento;
            variables["descricaoPerfilDocumento"] = descricaoPerfilDocumento;
            variables["statusAtendimento"] = statusAtendimento;

            variables["tipoAtendimento"] = tipoAtendimento;
            variables["caraterAtendimento"] = caraterAtendimento;

            variables["dataHoraInicioAtendimento"] = dataHoraInicioAtendimento;
            variables["dataHoraFimAtendimento"] = dataHoraFimAtendimento;
            variables["procedenciaAtendimento"] = procedenciaAtendimento;

            variables["descricaoProcedenciaAtendimento"] = descricaoProcedenciaAtendimento;
            variables["descricaoTipodeAltaAtendimento"] = descricaoTipodeAltaAtendimento;

            variables["tipodeAltaAtendimento"] = tipodeAltaAtendimento;

            variables["statusResumoEvolucaoClinica"] = statusResumoEvolucaoClinica;

            variables["profissionais"] = profissionaisAssistenciaisEnvio;
            variables["condicoesClinicas"] = diagnosticosAssistenciaisEnvio;
            variables["procedimentos"] = procedimentosAssistenciaisEnvio;
            variables["alergias"] = alergiasAssistenciaisEnvio;
            variables["medicamentos"] = medicamentosAssistenciaisEnvio;
            variables["planoCuidados"] = planosCuidadosAssistenciaisEnvio;
            variables["sinaisVitais"] = sinaisVitaisAssistenciaisEnvio;

            // List<T> does not override ToString, so this prints the list's type name rather than
            // its items, on every call.
            Console.WriteLine("procedimentos" + procedimentosAssistenciaisEnvio.ToString());
        }
    }
}
