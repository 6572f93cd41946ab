/*
 * Maps INI table rows: a code, an INI_ING_COD value and a value, each possibly null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.Entity;

[Table("INI")]
public class Ini
{
  [Column("INI_VALOR")]
  public string? Valor { get; set; }
  [Column("INI_ING_COD")]
  public string? IngCod { get; set; }
  [Column("INI_COD")]
  public string? Codigo { get; set; }
}
