/*
 * Describes the executing professional for one row. cpfProfissionalExecutante is the only
 * non-nullable field, and the rest may be empty.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

/// <summary>
/// This class is identical to ProfissionaisAmbulatorialFenretixDTO; change both together.
/// </summary>
public class ProfissionaisAssistencialFenretixDTO
{
    [Column("tipoProfissionalExecutante")]
    public string? tipoProfissionalExecutante { get; set; }

    /// <summary>
    /// The null! initializer leaves this property null until it is assigned, even though its type
    /// is non-nullable.
    /// </summary>
    [Column("cpfProfissionalExecutante")]
    public string cpfProfissionalExecutante { get; set; } = null!;

    [Column("cboProfissionalExecutante")]
    public string? cboProfissionalExecutante { get; set; }

    /// <summary>
    /// These are ints, so the CRM and id columns must be numeric. Nullable ints let them be absent.
    /// </summary>
    [Column("crmProfissionalExecutante")]
    public int? crmProfissionalExecutante { get; set; }

    [Column("idProfissionalExecutante")]
    public int? idProfissionalExecutante { get; set; }
}
