/*
 * Identifies one record by osmSerie (short) and osmNum (int). These are the same widths
 * RegistroClinicoDTO uses for rcl_osm_serie and rcl_osm.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs;

public class OsmAssistencialFenretixDTO
{
    [Column("osm_serie")]
    public short osmSerie { get; set; }

    [Column("osm_num")]
    public int osmNum { get; set; }

    [Column("osm_cnv")]
    public string osmCnv { get; set; } = null!;

    [Column("osm_pac")]
    public int osmPac { get; set; }
}
