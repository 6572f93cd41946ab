using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    /// <summary>
    /// Result detail row per exam attribute, joined to ATR columns for label and type.
    /// </summary>
    public class Rcd
    {
        /// <summary>
        /// Código do Paciente
        /// </summary>
        [Column("RCD_RCL_PAC")]
        public int RcdRclPac { get; set; }


        /// <summary>
        /// Tipo do exame do Paciente
        /// </summary>
        [Column("RCD_RCL_TPCOD")]
        public string RcdRclTpCod { get; set; }

        /// <summary>
        /// Código Exame do Paciente
        /// </summary>
        [Column("RCD_RCL_COD")]
        public string RcdRclCod { get; set; }

        /// <summary>
        /// Data/Hora do Exame do Paciente
        /// </summary>
        [Column("RCD_RCL_DTHR")]
        public DateTime RcdRclDthr { get; set; }

        /// <summary>
        /// Descrição do Exame
        /// </summary>
        [Column("RCD_DSC_COD")]
        public int RcdDscCod { get; set; }

        /// <summary>
        /// Código referente ao cod da linha
        /// </summary>
        [Column("RCD_ATR_NUM")]
        public short? RcdAtrNum { get; set; }

        /// <summary>
        /// Raw result value text. Its interpretation depends on AtrTipo.
        /// </summary>
        [Column("RCD_VALOR")]
        public string Valor { get; set; }

        [Column("ATR_DSC")]
        public int? AtrDsc { get; set; }

        [Column("ATR_NUM")]
        public short? AtrNum { get; set; }

        [Column("ATR_ROT")]
        public string AtrRot { get; set; } = string.Empty;

        [Column("ATR_TIPO")]
        public string AtrTipo { get; set; } = string.Empty;
    }
}
