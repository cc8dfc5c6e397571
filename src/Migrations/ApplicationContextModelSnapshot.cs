/*
 * Records the ApplicationContext model as EF Core last saw it, with SQLite column types. It covers
 * price list definitions, a named blob store, the JALNELIA and Softland connection settings, and
 * users with seed rows. When a new migration is added, EF Core compares this model with the
 * current entity classes and turns the difference into that migration's Up and Down steps. Editing
 * this model by hand changes what the next migration assumes already exists, so the schema and the
 * real database can drift apart.
 */
using ElroVan.Core.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ElroVan.Migrations
{
    [DbContext(typeof(ApplicationContext))]
    partial class ApplicationContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "7.0.5");

            // Price list definitions, keyed by a text id, with only a name besides.
            modelBuilder.Entity("ElroVan.Core.Data.DefinicionListaPrecios", b =>
                {
                    b.Property<string>("DefinicionListaPrecioId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Nombre")
                        .HasColumnType("TEXT");

                    b.HasKey("DefinicionListaPrecioId");

                    b.ToTable("DefinicionListaPrecios");
                });

            // Named binary content: Content maps to a BLOB column, and the key and name map to
            // text.
            modelBuilder.Entity("ElroVan.Core.Data.LocalStorage", b =>
                {
                    b.Property<string>("LocalStorageId")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("Content")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("LocalStorageId");

                    b.ToTable("LocalStorage");
                });

            // Connection and pricing settings for JALNELIA; ArticuloExistenciaJalneliaService
            // reads only the first row of this table.
            modelBuilder.Entity("ElroVan.Core.Data.SettingsJalnelia", b =>
                {
                    // The 45-character limit is kept as model metadata, while the column type
                    // stays plain TEXT.
                    b.Property<string>("SettingJalneliaId")
                        .HasMaxLength(45)
                        .HasColumnType("TEXT");

                    b.Property<string>("BodegaTrasladoDefecto")
                        .HasColumnType("TEXT");

                    // Servidor, Database, Username and Password are the fields the JALNELIA
                    // service joins into its SQL Server connection string.
                    b.Property<string>("Database")
                        .HasColumnType("TEXT");

                    b.Property<string>("Direccion")
                        .HasColumnType("TEXT");

                    // bool maps to INTEGER, stored as 0 or 1.
                    b.Property<bool>("GenerarTraslados")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("MantenerPrioridadListaPrecios")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Password")
                        .HasColumnType("TEXT");

                    // decimal maps to TEXT because SQLite has no exact decimal type, so the
                    // percentages are kept as strings.
                    b.Property<decimal>("PorcentajePrecioBase")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("PorcentajePrecioDistribuidor")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("PorcentajePrecioMayorista")
                        .HasColumnType("TEXT");

                    b.Property<string>("Puerto")
                        .HasColumnType("TEXT");

                    b.Property<string>("Servidor")
                        .HasColumnType("TEXT");

                    b.Property<string>("TerminosCondiciones")
                        .HasColumnType("TEXT");

                    b.Property<string>("Username")
                        .HasColumnType("TEXT");

                    b.Property<string>("UsuarioConsumos")
                        .HasColumnType("TEXT");

                    b.HasKey("SettingJalneliaId");

                    b.ToTable("SettingsJalnelia");
                });

            // Softland connection settings, plus Esquema, which ArticuloExistenciaSoftlandService
            // puts into its query text as the table schema.
            modelBuilder.Entity("ElroVan.Core.Data.SettingsSoftland", b =>
                {
                    b.Property<string>("SettingsSoftlandId")
                        .HasMaxLength(45)
                        .HasColumnType("TEXT");

                    b.Property<string>("Database")
                        .HasColumnType("TEXT");

                    b.Property<string>("Esquema")
                        .HasColumnType("TEXT");

                    b.Property<string>("Password")
                        .HasColumnType("TEXT");

                    b.Property<string>("Puerto")
                        .HasColumnType("TEXT");

                    b.Property<string>("Servidor")
                        .HasColumnType("TEXT");

                    b.Property<string>("Username")
                        .HasColumnType("TEXT");

                    b.HasKey("SettingsSoftlandId");

                    b.ToTable("SettingsSoftland");
                });

            // Local users with name, username and password columns; thirteen rows are seeded
            // below.
            modelBuilder.Entity("ElroVan.Core.Data.Usuario", b =>
                {
                    b.Property<string>("UsuarioId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Nombre")
                        .HasColumnType("TEXT");

                    b.Property<string>("Password")
                        .HasColumnType("TEXT");

                    b.Property<string>("Username")
                        .HasColumnType("TEXT");

                    b.HasKey("UsuarioId");

                    b.ToTable("Usuario");

                    // EF Core tracks seed rows by their fixed UsuarioId. Changing a key in the
                    // entity configuration makes the next migration delete and insert that row,
                    // and changing another field makes it emit an update.
                    b.HasData(
                        new
                        {
                            UsuarioId = "cdd14547-b462-4325-a250-be8961bc2de1",
                            Nombre = "Usuario Demo 01",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario01"
                        },
                        new
                        {
                            UsuarioId = "7b0f077e-d2e0-4929-b487-5e0a30751181",
                            Nombre = "Usuario Demo 02",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario02"
                        },
                        new
                        {
                            UsuarioId = "6265cfa7-fbf8-4e6f-a4fd-d1e5c21e27c7",
                            Nombre = "Usuario Demo 03",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario03"
                        },
                        new
                        {
                            UsuarioId = "8f42ed9e-7671-415d-9aae-ad3259957ef8",
                            Nombre = "Usuario Demo 04",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario04"
                        },
                        new
                        {
                            UsuarioId = "b8f49e15-05f1-4459-97f2-7f3b3a6a5672",
                            Nombre = "Usuario Demo 05",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario05"
                        },
                        new
                        {
                            UsuarioId = "cbbd60a1-1cec-4b12-9462-c955f49f0652",
                            Nombre = "Usuario Demo 06",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario06"
                        },
                        new
                        {
                            UsuarioId = "cb2eb6c7-80f4-403e-a3df-ea49e8db18c7",
                            Nombre = "Usuario Demo 07",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario07"
                        },
                        new
                        {
                            UsuarioId = "c57b277e-37ef-433d-83eb-404afb3296de",
                            Nombre = "Usuario Demo 08",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario08"
                        },
                        new
                        {
                            UsuarioId = "578bccaa-3956-43c3-be17-4446b5f93e99",
                            Nombre = "Usuario Demo 09",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario09"
                        },
                        new
                        {
                            UsuarioId = "e43fc874-f82d-4a4c-8cb1-cdc04c23004a",
                            Nombre = "Usuario Demo 10",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario10"
                        },
                        new
                        {
                            UsuarioId = "a2ec23b3-7183-42ad-b3dd-c4cc14cfefe9",
                            Nombre = "Usuario Demo 11",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario11"
                        },
                        new
                        {
                            UsuarioId = "b4088802-b73d-4bc2-8534-42518bfa21c3",
                            Nombre = "Usuario Demo 12",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario12"
                        },
                        new
                        {
                            UsuarioId = "78fe89f6-55e8-49cc-ae66-c0e2745cff6c",
                            Nombre = "Usuario Demo 13",
                            Password = "PASSWORD_PLACEHOLDER",
                            Username = "usuario13"
                        });
                });
#pragma warning restore 612, 618
        }
    }
}
