/*
 * Carries the same three nullable dpd_ text columns as the Ambulatorial DTO, plus two timestamps.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class PlanoCuidadoAssistencialDTO
{
    [Column("dpd_descr")]
    public string? DpdDescr { get; set; }

    [Column("dpd_tipo_cons_res")]
    public string? DpdTipoConsRes { get; set; }

    [Column("dpd_conduta_status")]
    public string? DpdCondutaStatus { get; set; }
    
    /// <summary>
    /// These timestamps are not in the Ambulatorial DTO. They are nullable, so rows without them
    /// still map.
    /// </summary>
    [Column("osm_dthr")]
    public DateTime? OsmDthr { get; set; }

    [Column("pdg_dthr_reg")]
    public DateTime? PdgDthrReg { get; set; }
}
