using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    /// <summary>
    /// Lab exam header row with exam and certificate names joined in. Most string columns default
    /// to empty.
    /// </summary>
    public class Rcl
    {
        /// <summary>
        /// Código do Paciente
        /// </summary>
        [Column("rcl_pac")]
        public int CodPaciente { get; set; }

        /// <summary>
        /// Tipo do exame do Paciente
        /// </summary>
        [Column("rcl_tpcod")]
        public string RclTpCod { get; set; } = string.Empty;

        /// <summary>
        /// Código Exame do Paciente
        /// </summary>
        [Column("rcl_cod")]
        public string RclCod { get; set; } = string.Empty;

        /// <summary>
        /// Data/Hora do Exame do Paciente
        /// </summary>
        [Column("rcl_dthr")]
        public DateTime RclDthr { get; set; }

        /// <summary>
        /// Serie do Atendimento do Paciente
        /// </summary>
        [Column("rcl_osm_serie")]
        public short? RclOsmSerie { get; set; }

        /// <summary>
        /// Atendimento do Paciente
        /// </summary>
        [Column("rcl_osm")]
        public int? RclOsm { get; set; }

        /// <summary>
        /// Código do Prestador do exame
        /// </summary>
        [Column("rcl_med")]
        public int RclMed { get; set; }

        /// <summary>
        /// Unlike the neighbouring strings, this has no empty default, so it can stay null.
        /// </summary>
        [Column("smk_nome")]
        public string SmkNome { get; set; }

        [Column("smk_ctf")]
        public string SmkCtf { get; set; } = string.Empty;

        [Column("ctf_nome")]
        public string CtfNome { get; set; } = string.Empty;

        [Column("rcl_stat")]
        public string RclStat { get; set; } = string.Empty;

        /// <summary>
        /// - B (Biópsia) ou C (CitoPatológico)
        /// </summary>
        [Column("smk_ld")]
        public string SmkTipoLaudo { get; set; } = string.Empty;

        [Column("rcl_txt")]
        public string RclTexto { get; set; } = string.Empty;

    }
}
