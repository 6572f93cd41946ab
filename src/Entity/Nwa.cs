namespace worker_rac.Entity;

/// <summary>
/// Row shape for NWA, referenced by ResFenreTix as the sent and returned records.
/// </summary>
public class Nwa
{
    public int NwaId { get; set; }

    public string NwaDescricao { get; set; }

    public string NwaXml { get; set; }
}
