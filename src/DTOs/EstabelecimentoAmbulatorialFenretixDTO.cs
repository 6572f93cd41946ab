/*
 * Pairs a required oidSistemaOrigem with an optional cnesExecutor for one establishment row.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class EstabelecimentoAmbulatorialFenretixDTO
{
    [Column("oidSistemaOrigem")]
    public string oidSistemaOrigem { get; set; } = null!;

    [Column("cnesExecutor")]
    public string? cnesExecutor { get; set; }
}
