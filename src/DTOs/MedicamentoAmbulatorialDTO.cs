/*
 * Holds one prescription row that combines psc_, psv_, cad_catmat_, bul_, bvi_ and via_ columns.
 * Property names mostly echo their columns in PascalCase. The Assistencial DTO has these same
 * fields plus OsmDthr.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class MedicamentoAmbulatorialDTO
{
    [Column("psc_pac")]
    public int PscPac { get; set; }

    /// <summary>
    /// PscHsp and PscNum are shorts, so they cannot hold values above 32767.
    /// </summary>
    [Column("psc_hsp")]
    public short PscHsp { get; set; }

    [Column("psc_num")]
    public short PscNum { get; set; }

    [Column("psc_tip")]
    public string? PscTip { get; set; }

    /// <summary>
    /// This is one of two catalogue codes. bul_catmat_cod is optional, while cad_catmat_cod below
    /// is required.
    /// </summary>
    [Column("bul_catmat_cod")]
    public string? BulCatmatCod { get; set; }

    [Column("psv_crm")]
    public int PsvCrm { get; set; }

    /// <summary>
    /// null! hides the compiler warning only. PsvCpf and CadCatmatCod hold null until they are set.
    /// </summary>
    [Column("psv_cpf")]
    public string PsvCpf { get; set; } = null!;

    [Column("psv_nome")]
    public string? PsvNome { get; set; }

    [Column("psc_med")]
    public int? PscMed { get; set; }

    [Column("psc_dhini")]
    public DateTime? PscDhIni { get; set; }

    [Column("cad_catmat_cod")]
    public string CadCatmatCod { get; set; } = null!;

    /// <summary>
    /// The property name does not follow its column. Binding goes by the [Column] string.
    /// </summary>
    [Column("und_med_rnds_cod")]
    public int? codigoUnidadeMedidaPrescricao { get; set; }

    [Column("cad_catmat_princ_atv")]
    public string? CadCatmatPrincAtv { get; set; }

    [Column("cad_catmat_formfarm")]
    public string? CadCatmatFormFarm { get; set; }

    [Column("bvi_via_rnds_cod")]
    public string? BviViaRndsCod { get; set; }

    [Column("via_rnds_descricao")]
    public string? ViaRndsDescricao { get; set; }

    [Column("psc_txt")]
    public string? PscTxt { get; set; }

    [Column("psc_dur_trat")]
    public int? PscDurTrat { get; set; }

    [Column("psc_obs")]
    public string? PscObs { get; set; }
}
