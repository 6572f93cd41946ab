/*
 * Maps the PIN table to Pin rows, each identified by the PinIntCod and PinConfig pair, with
 * PinValor, PinGrSes and PinDthrAlt all required.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    public class PinDb : DbContext
    {
        public PinDb(DbContextOptions<PinDb> options) : base(options) { }
        public DbSet<Pin> Pins { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Pin>(entity =>
            {
                entity.ToTable("PIN");

                // The same PinIntCod may appear once per PinConfig; a second row with both values
                // equal violates the key.
                entity.HasKey(e => new { e.PinIntCod, e.PinConfig });

                entity.Property(e => e.PinIntCod)
                    .HasColumnName("PIN_INT_COD")
                    .HasMaxLength(20);

                entity.Property(e => e.PinConfig)
                    .HasColumnName("PIN_CONFIG")
                    .HasMaxLength(50);

                // Forced to the text column type, unlike the two key columns, whose lengths are
                // capped at 20 and 50.
                entity.Property(e => e.PinValor)
                    .HasColumnName("PIN_VALOR")
                    .HasColumnType("text")
                    .IsRequired();

                entity.Property(e => e.PinGrSes)
                    .HasColumnName("PIN_GR_SES")
                    .IsRequired();

                entity.Property(e => e.PinDthrAlt)
                    .HasColumnName("PIN_DTHR_ALT")
                    .IsRequired();

            });

            // Runs after the Pin mapping, so nothing in the base call depends on it.
            base.OnModelCreating(modelBuilder);
        }
    }
}
