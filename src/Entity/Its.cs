namespace worker_rac.Entity;

/// <summary>
/// Row shape for the its table, which the Fenretix query filters on its_ativo = 'S'.
/// </summary>
public class Its
{
  public string ItsCodigo { get; set; }

  public string ItsDesc { get; set; }

  public string ItsAtivo { get; set; }
}
