using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs
{
    /// <summary>
    /// Assistencial encounter fields, with the same aliases as the ambulatorial DTO.
    /// </summary>
    public class AtendimentoAssistencialFenretixDTO
    {
        /// <summary>
        /// Status do Atendimento
        /// </summary>
        [Column("statusAtendimento")]
        public string statusAtendimento { get; set; }

        /// <summary>
        /// Tipo de Atendimento
        /// </summary>
        [Column("tipoAtendimento")]
        public string tipoAtendimento { get; set; }

        /// <summary>
        /// Carater do Atendimento
        /// </summary>
        [Column("caraterAtendimento")]
        public string caraterAtendimento { get; set; }

        /// <summary>
        /// Data e Hora de Inicio do Atendimento
        /// </summary>
        [Column("dataHoraInicioAtendimento")]
        public DateTime dataHoraInicioAtendimento { get; set; }

        /// <summary>
        /// Data e Hora do fim do Atendimento
        /// </summary>
        [Column("dataHoraFimAtendimento")]
        public DateTime dataHoraFimAtendimento { get; set; }

        /// <summary>
        /// Procedencia do Atendimento
        /// </summary>
        [Column("procedenciaAtendimento")]
        public string procedenciaAtendimento { get; set; }

        /// <summary>
        /// Descrição da Procedencia do Atendimento
        /// </summary>
        [Column("descricaoProcedenciaAtendimento")]
        public string descricaoProcedenciaAtendimento { get; set; }

        /// <summary>
        /// Descrição do tipo de alta do Atendimento
        /// </summary>
        [Column("descricaoTipodeAltaAtendimento")]
        public string descricaoTipodeAltaAtendimento { get; set; }

        /// <summary>
        /// Tipo de Alta do Atendimento
        /// </summary>
        [Column("tipodeAltaAtendimento")]
        public string tipodeAltaAtendimento { get; set; }
    }
}
