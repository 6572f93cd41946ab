/*
 * Holds one prescription entry with fifteen properties, and the constructor copies each argument
 * unchanged, with no trimming or checks. A list of these is placed under the "medicamentos" key by
 * OsmAssitencialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class MedicamentoAssistencialEnvio
    {
        public string? codigoCatmat { get; set; }

        public string? codigoMedicoAssinante1Prescricao { get; set; }

        /// <summary>
        /// This is the only numeric property. Being int?, an absent unit is null rather than 0 and
        /// is serialized as a JSON null.
        /// </summary>
        public int? codigoUnidadeMedidaPrescricao { get; set; }

        /// <summary>
        /// cpf, crm and posologia are declared without ?, unlike most of the other strings.
        /// Nullable analysis warns callers that pass null here, but nothing stops a null at
        /// runtime.
        /// </summary>
        public string cpfMedicoAssinante1Prescricao { get; set; }

        public string crmMedicoAssinante1Prescricao { get; set; }

        public DateTime? dataPrescricao { get; set; }

        public string? descricaoMedicamentoCatmat { get; set; }

        public string? descricaoViaPrescricao { get; set; }

        public string? idPrescricao { get; set; }

        public string? nomeMedicoAssinante1Prescricao { get; set; }

        public string posologiaPrescricao { get; set; }

        public string? statusPrescricao { get; set; }

        public string? tipoPrescricao { get; set; }

        public string? viaPrescricao { get; set; }

        public string? observacaoPrescricao { get; set; }

        /// <summary>
        /// Many adjacent parameters are strings, so swapping two of them, for example cpf and crm,
        /// still compiles and is stored without error. Named arguments make the mapping explicit.
        /// </summary>
        public MedicamentoAssistencialEnvio(string codigoCatmat, string codigoMedicoAssinante1Prescricao, int? codigoUnidadeMedidaPrescricao, string cpfMedicoAssinante1Prescricao, string crmMedicoAssinante1Prescricao, DateTime? dataPrescricao, string descricaoMedicamentoCatmat, string descricaoViaPrescricao, string idPrescricao, string nomeMedicoAssinante1Prescricao, string posologiaPrescricao, string statusPrescricao, string tipoPrescricao, string viaPrescricao, string observacaoPrescricao)
        {
            this.codigoCatmat = codigoCatmat;
            this.codigoMedicoAssinante1Prescricao = codigoMedicoAssinante1Prescricao;
            this.codigoUnidadeMedidaPrescricao = codigoUnidadeMedidaPrescricao;
            this.cpfMedicoAssinante1Prescricao = cpfMedicoAssinante1Prescricao;
            this.crmMedicoAssinante1Prescricao = crmMedicoAssinante1Prescricao;
            this.dataPrescricao = dataPrescricao;
            this.descricaoMedicamentoCatmat = descricaoMedicamentoCatmat;
            this.descricaoViaPrescricao = descricaoViaPrescricao;
            this.idPrescricao = idPrescricao;
            this.nomeMedicoAssinante1Prescricao = nomeMedicoAssinante1Prescricao;
            this.posologiaPrescricao = posologiaPrescricao;
            this.statusPrescricao = statusPrescricao;
            this.tipoPrescricao = tipoPrescricao;
            this.viaPrescricao = viaPrescricao;
            this.observacaoPrescricao = observacaoPrescricao;
        }
    }
}
