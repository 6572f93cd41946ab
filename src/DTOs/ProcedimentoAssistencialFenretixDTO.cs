/*
 * Holds one procedure row with a required codigoTuss plus an optional authorization type and
 * number, report status, description and execution date.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

/// <summary>
/// This class is identical to ProcedimentoAmbulatorialFenretixDTO; change both together.
/// </summary>
public class ProcedimentoAssistencialFenretixDTO
{
    /// <summary>
    /// The authorization fields are independent strings. Nothing here requires numeroAutorizacao
    /// when tipoAutorizacao is set.
    /// </summary>
    [Column("tipoAutorizacao")]
    public string? tipoAutorizacao { get; set; }

    [Column("numeroAutorizacao")]
    public string? numeroAutorizacao { get; set; }

    [Column("statusLaudo")]
    public string? statusLaudo { get; set; }

    [Column("codigoTuss")]
    public string codigoTuss { get; set; } = null!;

    [Column("descricaoProcedimento")]
    public string? descricaoProcedimento { get; set; }

    /// <summary>
    /// The execution date is nullable, so a procedure without a recorded date still maps.
    /// </summary>
    [Column("dataExecucaoProcedimento")]
    public DateTime? dataExecucaoProcedimento { get; set; }
}
