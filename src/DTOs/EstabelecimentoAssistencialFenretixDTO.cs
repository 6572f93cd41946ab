/*
 * Has the same two fields as the Ambulatorial establishment DTO: a required oidSistemaOrigem and a
 * nullable cnesExecutor.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class EstabelecimentoAssistencialFenretixDTO
{
    [Column("oidSistemaOrigem")]
    public string oidSistemaOrigem { get; set; } = null!;

    [Column("cnesExecutor")]
    public string? cnesExecutor { get; set; }
}
