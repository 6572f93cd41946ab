using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    /// <summary>
    /// Sequence counter table keyed by series and document type.
    /// </summary>
    [Table("CNT")]
    public class Cnt
    {
        /// <summary>
        /// Serie da tabela CNT
        /// </summary>
        [Key, Column("CNT_SERIE")]
        public short Serie { get; set; }

        /// <summary>
        /// Numero da Tablea CNT (Sequencial)
        /// </summary>
        [Column("CNT_NUM")]
        public int? Numero { get; set; }

        /// <summary>
        /// Tipo de documento
        /// </summary>
        [Key, Column("CNT_TIPO"), StringLength(3)]
        public string Tipo { get; set; } = string.Empty;
    }
}
