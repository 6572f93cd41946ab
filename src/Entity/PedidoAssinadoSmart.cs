using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
  /// <summary>
  /// Signed order row. tipoExame and codExame have no Column attribute, so the query must return
  /// columns under those exact names.
  /// </summary>
  public class PedidoAssinadoSmart
  {
    /// <summary>
    /// Código do Paciente
    /// </summary>
    [Column("pex_pac")]
    public int codPaciente { get; set; }

    /// <summary>
    /// Exame
    /// </summary>
    public string tipoExame { get; set; }

    /// <summary>
    /// Código do Exame
    /// </summary>
    public string codExame { get; set; }

    /// <summary>
    /// Data/Hora documento
    /// </summary>
    [Column("pex_dthr")]
    public DateTime dataDocumento { get; set; }

    /// <summary>
    /// Serie do Atendimento
    /// </summary>
    [Column("pex_osm_serie")]
    public short? serie { get; set; }

    /// <summary>
    /// Atendimento
    /// </summary>
    [Column("pex_osm_num")]
    public int? atendimento { get; set; }

    /// <summary>
    /// Prestador
    /// </summary>
    [Column("pex_med")]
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
