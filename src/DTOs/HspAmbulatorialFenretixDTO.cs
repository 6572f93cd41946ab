/*
 * Maps three HSP_ columns. hspNum is a 16-bit short, and hspCnv is required.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class HspAmbulatorialFenretixDTO
{
    [Column("HSP_PAC")]
    public int hspPac { get; set; }

    [Column("HSP_NUM")]
    public short hspNum { get; set; }

    [Column("HSP_CNV")]
    public string hspCnv { get; set; } = null!;
}
