/*
 * Carries three nullable dpd_ text columns. PlanoCuidadoAssistencialDTO has the same three plus
 * two timestamps.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class PlanoCuidadoAmbulatorialDTO
{
    [Column("dpd_descr")]
    public string? DpdDescr  { get; set; }

    [Column("dpd_tipo_cons_res")]
    public string? DpdTipoConsRes  { get; set; }

    [Column("dpd_conduta_status")]
    public string? DpdCondutaStatus  { get; set; }
}
