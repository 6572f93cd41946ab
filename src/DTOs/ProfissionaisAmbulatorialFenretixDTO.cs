/*
 * Describes the executing professional for one row. The CPF string is required, and the type, CBO,
 * CRM and id are optional.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class ProfissionaisAmbulatorialFenretixDTO
{    
    [Column("tipoProfissionalExecutante")]
    public string? tipoProfissionalExecutante { get; set; }

    [Column("cpfProfissionalExecutante")]
    public string cpfProfissionalExecutante { get; set; } = null!;

    [Column("cboProfissionalExecutante")]
    public string? cboProfissionalExecutante { get; set; }

    /// <summary>
    /// crm and id are nullable ints. The CPF above is kept as a string, so leading zeros survive.
    /// </summary>
    [Column("crmProfissionalExecutante")]
    public int? crmProfissionalExecutante { get; set; }

    [Column("idProfissionalExecutante")]
    public int? idProfissionalExecutante { get; set; }
}
