/*
 * Holds one document-profile row with the same six columns as the Ambulatorial DTO. Two fields
 * differ in nullability.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class CompositionAssistencialFenretixDTO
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
    /// This date is nullable here, while the Ambulatorial DTO requires it.
    /// </summary>
    [Column("dataAtendimento")]
    public DateTime? dataAtendimento { get; set; }

    /// <summary>
    /// The null! initializer only silences the compiler warning. The property stays null until a
    /// value is assigned.
    /// </summary>
    [Column("descricaoPerfilDocumento")]
    public string descricaoPerfilDocumento { get; set; } = null!;
}
