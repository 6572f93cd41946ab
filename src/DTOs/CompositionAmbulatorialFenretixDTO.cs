/*
 * Holds one document-profile row. Each [Column] string, not the property name, must match a column
 * in the query result.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class CompositionAmbulatorialFenretixDTO
{
    [Column("tipoPerfilDocumento")]
    public string? tipoPerfilDocumento { get; set; }

    [Column("statusPerfilDocumento")]
    public string? statusPerfilDocumento { get; set; }

    [Column("modalidadeAssistencial")]
    public string? modalidadeAssistencial { get; set; }

    [Column("cpfPaciente")]
    public string cpfPaciente { get; set; } = null!;

    /// <summary>
    /// This is a non-nullable DateTime, so it always holds a date. The Assistencial variant makes
    /// it nullable.
    /// </summary>
    [Column("dataAtendimento")]
    public DateTime dataAtendimento { get; set; }

    [Column("descricaoPerfilDocumento")]
    public string? descricaoPerfilDocumento { get; set; }
}
