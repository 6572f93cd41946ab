using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
    /// <summary>
    /// Signed report row keyed by patient, exam type, code and date/time. The cdg_* columns come
    /// from the signature protocol document.
    /// </summary>
    public class LaudoAssinadoSmart
    {

        /// <summary>
        /// Código do Paciente
        /// </summary> 
        [Column("rcl_pac")]
        public int codPaciente { get; set; }

        /// <summary>
        /// Exame
        /// </summary> 
        [Column("rcl_tpcod")]
        public string tipoExame { get; set; }

        /// <summary>
        /// Código do Exame
        /// </summary> 
        [Column("rcl_cod")]
        public string codExame { get; set; }

        /// <summary>
        /// Data/Hora documento
        /// </summary>
        [Column("rcl_dthr")]
        public DateTime dataDocumento { get; set; }

        /// <summary>
        /// Serie do Atendimento
        /// </summary>
        [Column("rcl_osm_serie")]
        public short? serie { get; set; }

        /// <summary>
        /// Atendimento
        /// </summary>
        [Column("rcl_osm")]
        public int? atendimento { get; set; }

        /// <summary>
        /// Prestador
        /// </summary>
        [Column("rcl_med")]
        public int codPrestador { get; set; }

        /// <summary>
        /// Tipo Documento
        /// </summary>
        [Column("cdg_titulo")]
        public string? tipoDocumento { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [Column("cdg_del_logica")]
        public string? status { get; set; }

        /// <summary>
        /// Serie do documento do protocolo de assinatura
        /// </summary>
        [Column("cdg_serie")]
        public int cdgSerie { get; set; }

        /// <summary>
        /// Número do documento do protocolo de assinatura
        /// </summary>
        [Column("cdg_num")]
        public int cdgNum { get; set; }

    }
}
