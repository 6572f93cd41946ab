/*
 * Has the same seven properties and constructor as SinalVitalAmbulatorialEnvio, but as a separate
 * type. The constructor copies each argument into the property of the same name without checks.
 */
using System;

namespace worker_rac.Modelo
{
    public class SinalVitalAssistencialEnvio
    {
        public string statusSinaisVitais { get; set; }
        public string codigoLoincSinaisVitais { get; set; }
        public string descricaoCodigoLoinc { get; set; }
        public DateTime? dataHoraRegistroSinaisVitais { get; set; }
        /// <summary>
        /// A missing value is null, not 0, and the unit in unidadeMedidaSinaisVitais is a free
        /// string that is never checked against it.
        /// </summary>
        public double? valorSinais { get; set; }
        public string unidadeMedidaSinaisVitais { get; set; }
        public string metodoPosicao { get; set; }

        public SinalVitalAssistencialEnvio(
            string statusSinaisVitais,
            string codigoLoincSinaisVitais,
            string descricaoCodigoLoinc,
            DateTime? dataHoraRegistroSinaisVitais,
            double? valorSinais,
            string unidadeMedidaSinaisVitais,
            string metodoPosicao)
        {
            this.statusSinaisVitais = statusSinaisVitais;
            this.codigoLoincSinaisVitais = codigoLoincSinaisVitais;
            this.descricaoCodigoLoinc = descricaoCodigoLoinc;
            this.dataHoraRegistroSinaisVitais = dataHoraRegistroSinaisVitais;
            this.valorSinais = valorSinais;
            this.unidadeMedidaSinaisVitais = unidadeMedidaSinaisVitais;
            this.metodoPosicao = metodoPosicao;
        }
    }
}
