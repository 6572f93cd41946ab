/*
 * Holds one diagnosis row with the same seven nullable fields as the Ambulatorial DTO. It also has
 * two timestamps that only this side carries.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class DiagnosticoAssistencialFenretixDTO
{
    [Column("tipoDiagnosticoPrincipal")]
    public string? tipoDiagnosticoPrincipal { get; set; }

    [Column("codigoDiagnosticoCID")]
    public string? codigoDiagnosticoCID { get; set; }

    [Column("descricaoDiagnosticoCID")]
    public string? descricaoDiagnosticoCID { get; set; }

    [Column("statusDiagnostico")]
    public string? statusDiagnostico { get; set; }

    [Column("tipoDiagnostico")]
    public string? tipoDiagnostico { get; set; }

    [Column("observacaoDiagnostico")]
    public string? observacaoDiagnostico { get; set; }

    [Column("dataRegistroDiagnostico")]
    public DateTime? dataRegistroDiagnostico { get; set; }

    /// <summary>
    /// These two columns are snake_case while the others are camelCase, so the query must supply
    /// both naming styles. Both are nullable, so rows without them still map.
    /// </summary>
    [Column("osm_dthr")]
    public DateTime? OsmDthr { get; set; }

    [Column("pdg_dthr_reg")]
    public DateTime? PdgDthrReg { get; set; }
}
