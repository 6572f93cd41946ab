/*
 * Maps Ini configuration rows in EF Core, identifying each row by its IngCod and Codigo pair.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    public class IniDb : DbContext
    {
        public IniDb(DbContextOptions<IniDb> options) : base(options) { }
        public DbSet<Ini> Inis { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Both parts are needed to address one row, and Find expects them in the order IngCod,
            // Codigo.
            modelBuilder.Entity<Ini>()
                .HasKey(c => new { c.IngCod, c.Codigo });
            base.OnModelCreating(modelBuilder);
        }
    }
}
