using Microsoft.EntityFrameworkCore;
using worker_rac.Entity;

namespace worker_rac.Context
{
    /// <summary>
    /// Keyless context, so FenretixConnect rows can be queried but not updated or deleted through
    /// change tracking.
    /// </summary>
    public class FenretixConnectDb : DbContext
    {
        public FenretixConnectDb(DbContextOptions<FenretixConnectDb> options) : base(options) { }
        public DbSet<FenretixConnect> FenretixConnect { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FenretixConnect>(entity =>
            {
              
                entity.HasNoKey();
            });
        }
    }
}
