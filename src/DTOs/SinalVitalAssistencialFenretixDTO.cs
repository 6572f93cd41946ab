/*
 * Holds one vital-sign reading with the Ambulatorial fields plus two timestamps. Here
 * descricaoCodigoLoinc is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class SinalVitalAssistencialFenretixDTO
{
    [Column("statusSinaisVitais")]
    public string? statusSinaisVitais { get; set; }

    [Column("codigoLoincSinaisVitais")]
    public string codigoLoincSinaisVitais { get; set; } = null!;

    /// <summary>
    /// This description is nullable here, while the Ambulatorial DTO requires it.
    /// </summary>
    [Column("descricaoCodigoLoinc")]
    public string? descricaoCodigoLoinc { get; set; }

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
    
    /// <summary>
    /// These two timestamps exist only here. The column CTL_DTHR is upper-case, unlike the others.
    /// </summary>
    [Column("osm_dthr")]
    public DateTime? OsmDthr { get; set; }

    [Column("CTL_DTHR")]
    public DateTime? CtlDthr { get; set; }
}
