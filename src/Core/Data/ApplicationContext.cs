/*
 * EF Core context over a local SQLite file. OnConfiguring points every new instance at ElroVan.db
 * in the program's base directory, so each short-lived context the services open reads the same
 * data. OnModelCreating seeds the Usuarios table with one row per entry in UsuarioIds, so those
 * users exist whenever the database is created from this model.
 */
using Microsoft.EntityFrameworkCore;
using System.IO;

namespace ElroVan.Core.Data
{
    /// <summary>
    /// Local application database: one SQLite file beside the program, created by EnsureCreated
    /// with the model that Migrations/ApplicationContextModelSnapshot describes.
    /// </summary>
    internal class ApplicationContext : DbContext
    {
        /// <summary>
        /// HasData needs explicit key values, and these fixed ids keep the seeded rows identical
        /// from one model build to the next. An id's position in the array gives the user's number.
        /// </summary>
        private static readonly string[] UsuarioIds =
        {
            "cdd14547-b462-4325-a250-be8961bc2de1", "7b0f077e-d2e0-4929-b487-5e0a30751181", "6265cfa7-fbf8-4e6f-a4fd-d1e5c21e27c7",
            "8f42ed9e-7671-415d-9aae-ad3259957ef8", "b8f49e15-05f1-4459-97f2-7f3b3a6a5672", "cbbd60a1-1cec-4b12-9462-c955f49f0652",
            "cb2eb6c7-80f4-403e-a3df-ea49e8db18c7", "c57b277e-37ef-433d-83eb-404afb3296de", "578bccaa-3956-43c3-be17-4446b5f93e99",
            "e43fc874-f82d-4a4c-8cb1-cdc04c23004a", "a2ec23b3-7183-42ad-b3dd-c4cc14cfefe9", "b4088802-b73d-4bc2-8534-42518bfa21c3",
            "78fe89f6-55e8-49cc-ae66-c0e2745cff6c"
        };

        public DbSet<SettingsSoftland> SettingsSoftland => Set<SettingsSoftland>();
        public DbSet<SettingsJalnelia> SettingsJalnelia => Set<SettingsJalnelia>();
        public DbSet<Usuario> Usuarios => Set<Usuario>();
        public DbSet<DefinicionListaPrecios> DefinicionListaPrecios => Set<DefinicionListaPrecios>();
        public DbSet<LocalStorage> LocalStorage => Set<LocalStorage>();

        public ApplicationContext()
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // AppContext.BaseDirectory ties the file to the program folder, not to the current
            // working directory.
            optionsBuilder.UseSqlite($"Data Source={Path.Combine(AppContext.BaseDirectory, "ElroVan.db")}");
        }

        /// <summary>
        /// Index 0 becomes usuario01 and index 12 becomes usuario13, because the "00" format pads
        /// the number to two digits.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The thirteen local users are the Configuración login while no JALNELIA settings exist.
            modelBuilder.Entity<Usuario>().HasData(UsuarioIds.Select((id, i) => new Usuario
            {
                UsuarioId = id,
                Username = $"usuario{i + 1:00}",
                Nombre = $"Usuario Demo {i + 1:00}",
                Password = "PASSWORD_PLACEHOLDER"
            }));
        }
    }
}
