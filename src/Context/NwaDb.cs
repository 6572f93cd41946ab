/*
 * Maps the nwa table to the Nwa entity, keyed by NwaId, with each of its three properties bound to
 * an upper-case column.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    public class NwaDb : DbContext
    {
        public NwaDb(DbContextOptions<NwaDb> options) : base(options) { }
        public DbSet<Nwa> Nwa { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Nwa>(entity =>
            {
                entity.ToTable("nwa");
                entity.HasKey(e => e.NwaId);
                entity.Property(e => e.NwaId).HasColumnName("NWA_ID");
                entity.Property(e => e.NwaDescricao).HasColumnName("NWA_DESCRICAO");
                // No column type is set for NwaXml, so the provider's default for its CLR type
                // applies.
                entity.Property(e => e.NwaXml).HasColumnName("NWA_XML");

            });
        }
    }
}
