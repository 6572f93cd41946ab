/*
 * Maps the res_fenretix table to ResFenreTix rows, one per RspPac and RspNum pair, with every
 * property bound to a lower-case column. Two columns carry database-side defaults. An insert that
 * leaves either property at its CLR default takes the database value instead. No relationships are
 * configured, so the two Nwa id columns are plain values as far as this context knows.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    public class ResFenreTixDb : DbContext
    {
        public ResFenreTixDb(DbContextOptions<ResFenreTixDb> options) : base(options) { }
        public DbSet<ResFenreTix> ResFenreTixs { get; set; }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<ResFenreTix>(entity =>
            {
                // Key order is RspPac then RspNum, which is also the order Find expects its
                // arguments in.
                entity.HasKey(e => new { e.RspPac, e.RspNum });

                entity.Property(e => e.RspPac)
                    .HasColumnName("rsp_pac");

                entity.Property(e => e.RspNum)
                    .HasColumnName("rsp_num");

                entity.Property(e => e.RspHsp)
                    .HasColumnName("rsp_hsp");

                entity.Property(e => e.RspCth)
                    .HasColumnName("rsp_cth");

                entity.Property(e => e.RspOsmSerie)
                    .HasColumnName("rsp_osm_serie");

                entity.Property(e => e.RspOsmNum)
                    .HasColumnName("rsp_osm_num");

                entity.Property(e => e.RspDthr)
                    .HasColumnName("rsp_dthr");

                entity.Property(e => e.RspDthrGeracao)
                    .HasColumnName("rsp_dthr_geracao");

                entity.Property(e => e.RspDthrEnvio)
                    .HasColumnName("rsp_dthr_envio");

                entity.Property(e => e.RspStatus)
                    .HasColumnName("rsp_status")
                    .HasMaxLength(1);

                entity.Property(e => e.RspMensagem)
                    .HasColumnName("rsp_mensagem");

                // If the property is null on insert, EF Core omits the column and the database
                // default ALNORA is used. As a fixed-length column of 10, a shorter login such as
                // ALNORA is padded to 10 characters by the database.
                entity.Property(e => e.RspUsrLogin)
                    .IsRequired()
                    .HasDefaultValue("ALNORA")
                    .HasMaxLength(10)
                    .IsFixedLength()
                    .HasColumnName("rsp_usr_login");

                entity.Property(e => e.RspNwaIdEnvio)
                    .HasColumnName("rsp_nwa_id_envio");

                entity.Property(e => e.RspNwaIdRetorno)
                    .HasColumnName("rsp_nwa_id_retorno");

                // If RspNtentativa still holds its CLR default when inserted, EF Core sends no
                // value and the database fills in 0.
                entity.Property(e => e.RspNtentativa)
                    .HasDefaultValue(0)
                    .HasColumnName("rsp_ntentativa");

                entity.Property(e => e.RspDthrReenvio)
                    .HasColumnName("rsp_dthr_reenvio");

                entity.Property(e => e.RspPerfil)
                    .IsRequired()
                    .HasMaxLength(1)
                    .HasColumnName("rsp_perfil");

                // The table mapping comes last, and the order of calls inside this builder does
                // not change the result.
                entity.ToTable("res_fenretix");
            });
        }
    }
}
