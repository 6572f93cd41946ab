/*
 * Holds one prescription row with every field of MedicamentoAmbulatorialDTO plus OsmDthr. The
 * types and nullability of the shared fields are the same, so a change to one DTO usually has to
 * be copied to the other.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class MedicamentoAssistencialDTO
{
    [Column("psc_pac")]
    public int PscPac { get; set; }

    [Column("psc_hsp")]
    public short PscHsp { get; set; }

    [Column("psc_num")]
    public short PscNum { get; set; }

    [Column("psc_tip")]
    public string? PscTip { get; set; }

    [Column("bul_catmat_cod")]
    public string? BulCatmatCod { get; set; }

    [Column("psv_crm")]
    public int PsvCrm { get; set; }

    /// <summary>
    /// The prescriber CPF is declared non-nullable but starts as null until a value is assigned.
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
    /// This property breaks the PascalCase pattern of its neighbours. Only the und_med_rnds_cod
    /// string links it to the column.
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

    /// <summary>
    /// OsmDthr exists only in this DTO and is nullable.
    /// </summary>
    [Column("osm_dthr")]
    public DateTime? OsmDthr { get; set; }

    [Column("psc_dur_trat")]
    public int? PscDurTrat { get; set; }

    [Column("psc_obs")]
    public string? PscObs { get; set; }
}
