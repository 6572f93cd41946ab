/*
 * Flattens one clinical-record row built from rcl_, pac_, ctf_, smk_, csmk_, osm_, psv_ and cdg_
 * columns. Most properties are renamed from their columns, so the [Column] string is what binds
 * each one.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class RegistroClinicoDTO
{    
    [Column("rcl_pac")]
    public int pacienteCodigo { get; set; }

        [Column("pac_nome")]
    public string pacienteNome { get; set; } = null!;

    [Column("rcl_tpcod")]
    public string classeTipo { get; set; } = null!;

    [Column("ctf_cod")]
    public string classeCodigo { get; set; } = null!;

    [Column("ctf_nome")]
    public string classeNome { get; set; } = null!;

    [Column("rcl_cod")]
    public string servicoCodigo { get; set; } = null!;

    [Column("smk_nome")]
    public string servicoNome { get; set; } = null!;

    [Column("csmk_cod")]
    public int? categoriaCodigo { get; set; }

    [Column("csmk_desc")]
    public string? categoriaNome { get; set; }

    /// <summary>
    /// All three atendimento fields are nullable, so a record can map without them. Serie is a
    /// short and numero is an int.
    /// </summary>
    [Column("rcl_osm_serie")]
    public short? atendimentoSerie { get; set; }

    [Column("rcl_osm")]
    public int? atendimentoNumero { get; set; }

    [Column("osm_dthr")]
    public DateTime? atendimentoData { get; set; }

    [Column("rcl_med")]
    public int prestadorCodigo { get; set; }

    [Column("psv_nome")]
    public string prestadorNome { get; set; } = null!;

    /// <summary>
    /// documentoData is a non-nullable DateTime, so it always holds a value.
    /// </summary>
    [Column("rcl_dthr")]
    public DateTime documentoData { get; set; }

    [Column("cdg_serie")]
    public int documentoSerie { get; set; }

    [Column("cdg_num")]
    public int documentoNumero { get; set; }

    [Column("rcl_stat")]
    public string documentoStatus { get; set; } = null!;

    /// <summary>
    /// The property named base64 binds to cdg_texto and may be null.
    /// </summary>
    [Column("cdg_texto")]
    public string? base64 { get; set; }

    /// <summary>
    /// These two start as empty strings, unlike the null! properties. They read as empty rather
    /// than null until they are set.
    /// </summary>
    [Column("rcl_txt")]
    public string rcl_txt  { get; set; } = string.Empty;

    [Column("smk_ld")]
    public string smk_ld { get; set; } = string.Empty;
}
