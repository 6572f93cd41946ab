/*
 * Holds one professional entry, copying five arguments unchanged. A list of these is sent under
 * the "profissionais" key by HspAmbulatorialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class ProfissionalAmbulatorialEnvio
    {
        public string? tipoProfissionalExecutante { get; set; }

        public string? cpfProfissionalExecutante { get; set; }

        public string cboProfissionalExecutante { get; set; }

        /// <summary>
        /// crm and id are int?, so they are serialized as JSON numbers or null rather than as
        /// strings.
        /// </summary>
        public int? crmProfissionalExecutante { get; set; }

        public int? idProfissionalExecutante { get; set; }

        public ProfissionalAmbulatorialEnvio(string tipoProfissionalExecutante, string cpfProfissionalExecutante, string cboProfissionalExecutante, int? crmProfissionalExecutante, int? idProfissionalExecutante)
        {
            this.tipoProfissionalExecutante = tipoProfissionalExecutante;
            this.cpfProfissionalExecutante = cpfProfissionalExecutante;
            this.cboProfissionalExecutante = cboProfissionalExecutante;
            this.crmProfissionalExecutante = crmProfissionalExecutante;
            this.idProfissionalExecutante = idProfissionalExecutante;
        }
    }
}
