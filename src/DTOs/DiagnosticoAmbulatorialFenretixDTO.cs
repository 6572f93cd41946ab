/*
 * Holds one diagnosis row. Every property is nullable, so any column may be empty. The fields
 * match DiagnosticoAssistencialFenretixDTO apart from its two extra timestamps.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class DiagnosticoAmbulatorialFenretixDTO
{
    [Column("tipoDiagnosticoPrincipal")]
    public string? tipoDiagnosticoPrincipal { get; set; }

    /// <summary>
    /// The code and its description are separate strings, and nothing here checks that they agree.
    /// </summary>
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
}
