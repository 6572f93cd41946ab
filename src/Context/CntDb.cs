/*
 * Exposes the Cnt table through Entity Framework Core and keys each row on the pair Tipo and
 * Serie, not on a single column.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context;

public class CntDb : DbContext
{
    public CntDb(DbContextOptions<CntDb> options) : base(options)
    {
    }

    public DbSet<Cnt> Cnts { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Two rows with the same Tipo and different Serie values are separate entities.
        modelBuilder.Entity<Cnt>().HasKey(c => new { c.Tipo, c.Serie });
        
        base.OnModelCreating(modelBuilder);
    }
}
