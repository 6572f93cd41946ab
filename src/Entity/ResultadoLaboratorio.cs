/*
 * Row type for a laboratory result query, mapping each property to the column named in its
 * attribute. Names such as tipoDocumento, idOS, statusSolicitacao, categoriaSolicitacao,
 * descricaoExames and tipoArquivo are camelCase, so the query that fills this type must alias its
 * result columns to exactly these names.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    public class ResultadoLaboratorio
    {
        [Column("smm_str")]
        public string SmmStr { get; set; }

        [Column("str_cod")]
        public string StrCod { get; set; }

        [Column("emp_cnes")]
        public string EmpCnes { get; set; }

        /// <summary>
        /// Nullable so a NULL osm_serie reads back as null; materializing NULL into a plain short
        /// throws. The same holds for the other nullable numeric and date columns below.
        /// </summary>
        [Column("osm_serie")]
        public short? OsmSerie { get; set; }

        [Column("osm_num")]
        public int? OsmNum { get; set; }

        [Column("smm_num")]
        public int? SmmNum { get; set; }

        [Column("rcl_stat")]
        public string RclStat { get; set; }

        [Column("smm_cod")]
        public string SmmCod { get; set; }

        [Column("smk_abrev")]
        public string SmkAbrev { get; set; }

        [Column("pac_numcpf")]
        public string PacNumCpf { get; set; }

        [Column("smm_dthr_lanc")]
        public DateTime? SmmDthrLanc { get; set; }

        [Column("psv_crm")]
        public int? PsvCrm { get; set; }

        [Column("psv_nome")]
        public string PsvNome { get; set; }

        [Column("tipoDocumento")]
        public string TipoDocumento { get; set; }

        [Column("idOS")]
        public string IdOS { get; set; }

        [Column("statusSolicitacao")]
        public string StatusSolicitacao { get; set; }

        [Column("categoriaSolicitacao")]
        public string CategoriaSolicitacao { get; set; }

        [Column("smm_pre_ccv")]
        public string SmmPreCcv { get; set; }

        [Column("descricaoExames")]
        public string DescricaoExames { get; set; }

        [Column("osm_dthr")]
        public DateTime? OsmDthr { get; set; }

        [Column("tipoArquivo")]
        public string TipoArquivo { get; set; }
    }
}
