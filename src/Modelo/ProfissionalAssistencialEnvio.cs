/*
 * Carries one executing professional's identifying data as a plain settable object. The
 * constructor copies its five arguments into the properties unchanged and checks nothing, so null
 * strings stay null.
 */
namespace worker_rac.Modelo
{
    public class ProfissionalAssistencialEnvio
    {
        public string tipoProfissionalExecutante { get; set; }
        public string cpfProfissionalExecutante { get; set; }
        public string cboProfissionalExecutante { get; set; }
        /// <summary>
        /// Nullable, so a professional without this number is represented by null rather than 0.
        /// </summary>
        public int? crmProfissionalExecutante { get; set; }
        public int? idProfissionalExecutante { get; set; }

        public ProfissionalAssistencialEnvio(
            string tipoProfissionalExecutante,
            string cpfProfissionalExecutante,
            string cboProfissionalExecutante,
            int? crmProfissionalExecutante,
            int? idProfissionalExecutante)
        {
            this.tipoProfissionalExecutante = tipoProfissionalExecutante;
            this.cpfProfissionalExecutante = cpfProfissionalExecutante;
            this.cboProfissionalExecutante = cboProfissionalExecutante;
            this.crmProfissionalExecutante = crmProfissionalExecutante;
            this.idProfissionalExecutante = idProfissionalExecutante;
        }
    }
}
