/*
 * Holds one vital-sign reading: a code, its description, a timestamp, a numeric value with its
 * unit, and a method or position.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class SinalVitalAmbulatorialFenretixDTO
{
    [Column("statusSinaisVitais")]
    public string? statusSinaisVitais { get; set; }

    [Column("codigoLoincSinaisVitais")]
    public string codigoLoincSinaisVitais { get; set; } = null!;

    /// <summary>
    /// This description is required here but nullable in the Assistencial DTO.
    /// </summary>
    [Column("descricaoCodigoLoinc")]
    public string descricaoCodigoLoinc { get; set; } = null!;

    [Column("dataHoraRegistroSinaisVitais")]
    public DateTime? dataHoraRegistroSinaisVitais { get; set; }

    /// <summary>
    /// The value is a nullable double, so a missing reading stays distinct from zero.
    /// </summary>
    [Column("valorSinais")]
    public double? valorSinais { get; set; }

    [Column("unidadeMedidaSinaisVitais")]
    public string? unidadeMedidaSinaisVitais { get; set; }

    [Column("metodoPosicao")]
    public string? metodoPosicao { get; set; }
}
