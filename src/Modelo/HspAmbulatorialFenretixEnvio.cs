/*
 * Builds the body for an ambulatory care record. A caller fills the [JsonIgnore] header properties
 * and the item lists, then calls PopularVariables, which copies them into the variables dictionary
 * under fixed keys. System.Text.Json writes only variables, sendToCallbackUrl and callbackUrl, so
 * the typed properties reach the output only through that dictionary. PopularVariables must run
 * after the scalar fields are set, because later changes to them are not reflected. The lists are
 * stored by reference, so items added to them afterwards still appear.
 */
using System.Text.Json.Serialization;

namespace worker_rac.Modelo
{
    public class HspAmbulatorialFenretixEnvio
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
        /// This is a non-nullable DateTime, so if it is never set it holds DateTime.MinValue and
        /// that value is sent. The same holds for the start and end times below.
        /// </summary>
        [JsonIgnore]
        public DateTime dataAtendimento { get; set; }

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

        /// <summary>
        /// This list is sent under the key "condicoesClinicas", not under its own property name.
        /// </summary>
        [JsonIgnore]
        public List<DiagnosticoAmbulatorialEnvio> diagnosticosAmbulatoriaisEnvio { get; set; }

        [JsonIgnore]
        public List<ProfissionalAmbulatorialEnvio> profissionaisAmbulatoriaisEnvio { get; set; } // array de valores

        [JsonIgnore]
        public List<ProcedimentoAmbulatorialEnvio> procedimentosAmbulatoriaisEnvio { get; set; } // array de valores

        [JsonIgnore]
        public string statusResumoEvolucaoClinica { get; set; }

        [JsonIgnore]
        public List<SinalVitalAmbulatorialEnvio> sinaisVitaisAmbulatoriaisEnvio { get; set; }

        [JsonIgnore]
        public List<AlergiaAmbulatorialEnvio> alergiasAmbulatoriaisEnvio { get; set; }

        [JsonIgnore]
        public List<MedicamentoAmbulatorialEnvio> medicamentosAmbulatoriaisEnvio { get; set; }

        [JsonIgnore]
        public List<PlanoCuidadoAmbulatorialEnvio> planosCuidadosAmbulatoriaisEnvio { get; set; }

        /// <summary>
        /// Every list starts empty, so PopularVariables never stores a null list and callers can
        /// call Add without checks. The string header fields are not initialized and stay null
        /// until set.
        /// </summary>
        public HspAmbulatorialFenretixEnvio()
        {
            variables = new Dictionary<string, object>();
            sendToCallbackUrl = false;
            callbackUrl = string.Empty;
            profissionaisAmbulatoriaisEnvio = new List<ProfissionalAmbulatorialEnvio>();
            diagnosticosAmbulatoriaisEnvio = new List<DiagnosticoAmbulatorialEnvio>();
            procedimentosAmbulatoriaisEnvio = new List<ProcedimentoAmbulatorialEnvio>();
            sinaisVitaisAmbulatoriaisEnvio = new List<SinalVitalAmbulatorialEnvio>();
            alergiasAmbulatoriaisEnvio = new List<AlergiaAmbulatorialEnvio>();
            medicamentosAmbulatoriaisEnvio = new List<MedicamentoAmbulatorialEnvio>();
            planosCuidadosAmbulatoriaisEnvio = new List<PlanoCuidadoAmbulatorialEnvio>();

        }

        /// <summary>
        /// Writes 19 scalar fields and 7 lists, so variables ends with 26 entries. A null string
        /// field still gets its key, with a null value. The dates are boxed copies taken at call
        /// time.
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

            // The lists go under shorter keys. Because the dictionary values are typed object,
            // System.Text.Json serializes each item by its runtime type and writes its public
            // properties.
            variables["profissionais"] = profissionaisAmbulatoriaisEnvio;
            variables["condicoesClinicas"] = diagnosticosAmbulatoriaisEnvio;
            variables["procedimentos"] = procedimentosAmbulatoriaisEnvio;
            variables["alergias"] = alergiasAmbulatoriaisEnvio;
            variables["medicamentos"] = medicamentosAmbulatoriaisEnvio;
            variables["planoCuidados"] = planosCuidadosAmbulatoriaisEnvio;
            variables["sinaisVitais"] = sinaisVitaisAmbulatoriaisEnvio;
      
        }
    }
}
