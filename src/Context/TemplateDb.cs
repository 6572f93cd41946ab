/*
 * Maps the TEMPLATE_FENRETIX table to TemplateFenretix rows. The first two key columns share
 * PinDb's PinIntCod and PinConfig lengths of 20 and 50, and the key adds TpVersao to them.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    public class TemplateDb : DbContext
    {
        public TemplateDb(DbContextOptions<TemplateDb> options) : base(options) { }
        public DbSet<TemplateFenretix> TemplatesFenretix { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TemplateFenretix>(entity =>
            {
                entity.ToTable("TEMPLATE_FENRETIX");

                // With TpVersao in the key, one TpPinIntCod and TpPinConfig pair can hold several
                // rows, one per version.
                entity.HasKey(e => new { e.TpPinIntCod, e.TpPinConfig, e.TpVersao });

                entity.Property(e => e.TpPinIntCod)
                    .HasColumnName("TP_PIN_INT_COD")
                    .HasMaxLength(20);

                entity.Property(e => e.TpPinConfig)
                    .HasColumnName("TP_PIN_CONFIG")
                    .HasMaxLength(50);

                entity.Property(e => e.TpVersao)
                    .HasColumnName("TP_VERSAO")
                    .IsRequired();

                // Declared as nvarchar(MAX), a SQL Server type, so template text length is not
                // capped by the schema.
                entity.Property(e => e.TpTemplate)
                    .HasColumnName("TP_TEMPLATE")
                    .HasColumnType("nvarchar(MAX)")
                    .IsRequired();

                entity.Property(e => e.TpDthr)
                    .HasColumnName("TP_DTHR")
                    .IsRequired();

            });

            base.OnModelCreating(modelBuilder);
        }
    }
}
