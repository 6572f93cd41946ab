/*
 * Holds one allergy or vaccine entry as flat nullable properties, and the constructor copies its
 * ten arguments unchanged, with no trimming or checks. A list of these is placed under the
 * "alergias" key by OsmAssitencialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class AlergiaAssistencialEnvio
    {
        public string? statusAlergia { get; set; }

        public string? confirmacaoAlergia { get; set; }

        public string? categoriaSubstanciaAlergia { get; set; }

        public string? gravidadeAlergia { get; set; }

        public string? codigoAlergia { get; set; }

        public string? descricaoAlergia { get; set; }

        public DateTime? dataRegistroAlergia { get; set; }

        public string? siglaVacina { get; set; }

        public DateTime? dataAplicacaoVacina { get; set; }

        public string? observacaoVacina { get; set; }

        /// <summary>
        /// The parameter confirmaçãoAlergia carries accents while the property it fills does not,
        /// so callers using named arguments must use the accented name. Both dates are DateTime?,
        /// so a missing date stays null rather than becoming DateTime.MinValue.
        /// </summary>
        public AlergiaAssistencialEnvio(string statusAlergia, string confirmaçãoAlergia, string categoriaSubstanciaAlergia, string gravidadeAlergia, string codigoAlergia, string descricaoAlergia, DateTime? dataRegistroAlergia, string siglaVacina, DateTime? dataAplicacaoVacina, string observacaoVacina)
        {
            this.statusAlergia = statusAlergia;
            this.confirmacaoAlergia = confirmaçãoAlergia;
            this.categoriaSubstanciaAlergia = categoriaSubstanciaAlergia;
            this.gravidadeAlergia = gravidadeAlergia;
            this.codigoAlergia = codigoAlergia;
            this.descricaoAlergia = descricaoAlergia;
            this.dataRegistroAlergia = dataRegistroAlergia;
            this.siglaVacina = siglaVacina;
            this.dataAplicacaoVacina = dataAplicacaoVacina;
            this.observacaoVacina = observacaoVacina;
        }
    }
}
