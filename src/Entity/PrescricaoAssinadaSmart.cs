using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity
{
  /// <summary>
  /// Signed prescription row. tipoExame, serie and atendimento have no Column attribute, so the SQL
  /// must return them under those names. codExame holds psc_num as a short.
  /// </summary>
  public class PrescricaoAssinadaSmart
  {
    /// <summary>
    /// Código do Paciente
    /// </summary>
    [Column("apm_pac")]
    public int codPaciente { get; set; }

    /// <summary>
    /// Exame
    /// </summary>
    public string tipoExame { get; set; }

    /// <summary>
    /// Código do Exame
    /// </summary>
    [Column("psc_num")]
    public short codExame { get; set; }

    /// <summary>
    /// Data/Hora documento
    /// </summary>
    [Column("apm_dthr")]
    public DateTime dataDocumento { get; set; }

    /// <summary>
    /// Serie do Atendimento
    /// </summary>
    public short? serie { get; set; }

    /// <summary>
    /// Atendimento
    /// </summary>
    public int? atendimento { get; set; }

    /// <summary>
    /// Prestador
    /// </summary>
    [Column("apm_med")]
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
