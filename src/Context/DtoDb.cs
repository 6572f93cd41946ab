/*
 * Gives EF Core a group of read-only result shapes, in assistencial and ambulatorial families of
 * matching kinds plus a professionals set. Every DbSet here is configured in OnModelCreating as
 * keyless and mapped to no table or view. So EF Core creates no schema for these types, and a
 * plain LINQ query on a set has no table to read from. Rows come only from SQL supplied at query
 * time, such as FromSqlRaw on a set. Keyless types are never change-tracked, so nothing read
 * through this context can be saved back through SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.DTOs;

namespace worker_rac.Context
{
   /// <summary>
   /// Twenty-two sets, each matched by exactly one HasNoKey().ToView(null) block in
   /// OnModelCreating. A new set needs its own block too, or EF Core applies its conventions and
   /// looks for a key and a table named after the set.
   /// </summary>
   public class DtoDb : DbContext
   {
        /// <summary>
        /// The typed DbContextOptions&lt;DtoDb&gt; keeps this context's configuration apart from
        /// the other DbContext types that take their own typed options.
        /// </summary>
        public DtoDb(DbContextOptions<DtoDb> options) : base(options) { }

        // ASSISTENCIAL
        public DbSet<OsmAssistencialFenretixDTO> OsmAssistencialFenretix { get; set; }
        /// <summary>
        /// No column mappings are configured here, so by default result columns are matched to DTO
        /// property names by the SQL that fills each set.
        /// </summary>
        public DbSet<EstabelecimentoAssistencialFenretixDTO> EstabelecimentoAssistencialFenretixDTOs { get; set; }
        public DbSet<CompositionAssistencialFenretixDTO> CompositionAssistencialFenretixDTOs { get; set; }
        public DbSet<AtendimentoAssistencialFenretixDTO> AtendimentoAssistencialFenretixDTOs { get; set; }
        public DbSet<DiagnosticoAssistencialFenretixDTO> DiagnosticoAssistencialFenretixDTOs { get; set; }
        public DbSet<ProcedimentoAssistencialFenretixDTO> ProcedimentoAssistencialFenretixDTOs { get; set; }
        public DbSet<SinalVitalAssistencialFenretixDTO> SinalVitalAssistencialFenretixDTOs { get; set; }
        public DbSet<AlergiaAssistencialDTO> AlergiaAssistencialDTOs { get; set; }
        public DbSet<MedicamentoAssistencialDTO> MedicamentoAssistencialDTOs { get; set; }
        public DbSet<PlanoCuidadoAssistencialDTO> PlanoCuidadoAssistencialDTOs { get; set; }

        // AMBULATORIAL
        public DbSet<HspAmbulatorialFenretixDTO> HspAmbulatorialFenretix { get; set; }
        /// <summary>
        /// Ambulatorial counterparts of the sets above, read the same way.
        /// </summary>
        public DbSet<EstabelecimentoAmbulatorialFenretixDTO> EstabelecimentoAmbulatorialFenretixDTOs {get; set;}
        public DbSet<CompositionAmbulatorialFenretixDTO> CompositionAmbulatorialFenretixDTOs { get; set; }
        public DbSet<AtendimentoAmbulatorialFenretixDTO> AtendimentoAmbulatorialFenretixDTOs { get; set; }
        public DbSet<DiagnosticoAmbulatorialFenretixDTO> DiagnosticoAmbulatorialFenretixDTOs { get; set; }
        public DbSet<ProcedimentoAmbulatorialFenretixDTO> ProcedimentoAmbulatorialFenretixDTOs { get; set; }
        public DbSet<SinalVitalAmbulatorialFenretixDTO> SinalVitalAmbulatorialFenretixDTOs { get; set; }
        public DbSet<AlergiaAmbulatorialDTO> AlergiaAmbulatorialDTOs { get; set; }
        public DbSet<MedicamentoAmbulatorialDTO> MedicamentoAmbulatorialDTOs { get; set; }
        public DbSet<PlanoCuidadoAmbulatorialDTO> PlanoCuidadoAmbulatorialDTOs { get; set; }
        /// <summary>
        /// This set's property name drops Fenretix, unlike its type and the assistencial
        /// professionals set, so code reaching it goes through ProfissionaisAmbulatorialDTOs.
        /// </summary>
        public DbSet<ProfissionaisAmbulatorialFenretixDTO> ProfissionaisAmbulatorialDTOs { get; set; }

        // ASSISTENCIAL E AMBULATORIAL
        public DbSet<ProfissionaisAssistencialFenretixDTO> ProfissionaisAssistencialFenretixDTOs { get; set; }


        /// <summary>
        /// Without HasNoKey, EF Core would demand a primary key on each DTO. ToView(null) removes
        /// the default table mapping, so migrations create nothing for these types and every read
        /// must bring its own SQL.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            //ASSISTENCIAL
            modelBuilder.Entity<OsmAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<EstabelecimentoAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<CompositionAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<AtendimentoAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<DiagnosticoAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<ProcedimentoAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<SinalVitalAssistencialFenretixDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<AlergiaAssistencialDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<MedicamentoAssistencialDTO>()
            .HasNoKey()
            .ToView(null);

            modelBuilder.Entity<PlanoCuidadoAssistencialDTO>()
            .HasNoKey()
            .ToView(null);

            //AMBULATORIAL
            modelBuilder.Entity<HspAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<EstabelecimentoAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<CompositionAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<AtendimentoAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<DiagnosticoAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<ProcedimentoAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<SinalVitalAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<AlergiaAmbulatorialDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<MedicamentoAmbulatorialDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<PlanoCuidadoAmbulatorialDTO>()
                .HasNoKey()
                .ToView(null);
            modelBuilder.Entity<ProfissionaisAmbulatorialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
            // The professionals type used by both flows is configured last; the order of these
            // blocks has no effect on the built model.
            modelBuilder.Entity<ProfissionaisAssistencialFenretixDTO>()
                .HasNoKey()
                .ToView(null);
        }
    }
}
