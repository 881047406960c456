using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.Models;

namespace ProyectoFinalAPI.Models.UpdateDB
{
    public class ProyectoFinalContext : DbContext
    {
        public ProyectoFinalContext(DbContextOptions<ProyectoFinalContext> options) : base(options)
        {
        }

        public DbSet<Institution> Institution { get; set; }
        public DbSet<License> License { get; set; }
        public DbSet<Log> Log { get; set; }
        public DbSet<PiServer> PiServer { get; set; }
        public DbSet<Role> Role { get; set; }
        public DbSet<SectionHeader> SectionHeader { get; set; }
        public DbSet<SectionTopic> SectionTopic { get; set; }
        public DbSet<Status> Status { get; set; }
        public DbSet<Subject> Subject { get; set; }
        public DbSet<Topic> Topic { get; set; }
        public DbSet<User> User { get; set; }
        public DbSet<UserInstitution> UserInstitution { get; set; }
        public DbSet<UserRole> UserRole { get; set; }
        public DbSet<UserSection> UserSection { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Status>().HasData(
                new Status { Id = 1, Name = "Active" },
                new Status { Id = 2, Name = "Inactive" });
        }
    }
}
