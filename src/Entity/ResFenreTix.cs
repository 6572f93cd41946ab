using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    /// <summary>
    /// Send record for Fenretix, keyed by patient and RspNum.
    /// </summary>
    [Table("res_fenretix")]
    public class ResFenreTix
    {
        /// <summary>
        /// Column(Order) alone does not define a composite key for EF Core. The composite key needs
        /// configuring in the context.
        /// </summary>
        [Key, Column(Order = 0)]
        public int RspPac { get; set; }

        [Key, Column(Order = 1)]
        public int RspNum { get; set; }

        public short? RspHsp { get; set; }

        public int? RspCth { get; set; }

        public short? RspOsmSerie { get; set; }

        public int? RspOsmNum { get; set; }

        public DateTime? RspDthr { get; set; }

        public DateTime? RspDthrGeracao { get; set; }

        public DateTime? RspDthrEnvio { get; set; }

        [StringLength(1)]
        public string? RspStatus { get; set; } // E - Enviado, R - Recebido, P - Pendente

        public string? RspMensagem { get; set; }

        public int? RspNwaIdEnvio { get; set; }

        public int? RspNwaIdRetorno { get; set; }

        public DateTime? RspDthrReenvio { get; set; }

        /// <summary>
        /// Defaults to "ALNORA" when the caller leaves it unset, and must fit 10 chars.
        /// </summary>
        [Required]
        [StringLength(10)]
        public string RspUsrLogin { get; set; } = "ALNORA";

        /// <summary>
        /// Starts at 0 for new records.
        /// </summary>
        public int? RspNtentativa { get; set; } = 0;

        [Required]
        [StringLength(1)]
        public string RspPerfil { get; set; } // C - AMBULATORIAL, S - ASSITENCIAL

        /// <summary>
        /// Cliente
        /// </summary>
        [ForeignKey(nameof(RspPac))]
        public int? Pac { get; set; }
        /// <summary>
        /// Usuario
        /// </summary>
        [ForeignKey(nameof(RspUsrLogin))]
        public string? Usr { get; set; }

        /// <summary>
        /// Chave Estrangeira para a tabela NWA (Envio)
        /// </summary>
        [ForeignKey(nameof(RspNwaIdEnvio))]
        public virtual Nwa NwaEnvio { get; set; }

        /// <summary>
        /// Chave Estrangeira para a tabela NWA (Retorno)
        /// </summary>
        [ForeignKey(nameof(RspNwaIdRetorno))]
        public virtual Nwa NwaRetorno { get; set; }
    }
}
