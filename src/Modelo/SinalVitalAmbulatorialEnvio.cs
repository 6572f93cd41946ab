/*
 * Holds one measured reading for sending: its status, a code with its description, the time, a
 * numeric value, the unit and the method or position. The constructor copies each of these
 * unchanged.
 */
using System;

namespace worker_rac.Modelo
{
    public class SinalVitalAmbulatorialEnvio
    {
        public string statusSinaisVitais { get; set; }
        public string codigoLoincSinaisVitais { get; set; }
        public string descricaoCodigoLoinc { get; set; }
        /// <summary>
        /// Both the time and the value are nullable, so a reading may be built without a timestamp
        /// or a number; nothing here checks that they are set.
        /// </summary>
        public DateTime? dataHoraRegistroSinaisVitais { get; set; }
        public double? valorSinais { get; set; }
        public string unidadeMedidaSinaisVitais { get; set; }
        public string metodoPosicao { get; set; }

        public SinalVitalAmbulatorialEnvio(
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
