/*
 * Tests for the local ApplicationContext database. One checks that EnsureCreated yields the seeded
 * users and empty price-list and storage tables. The other checks that settings saved through one
 * context are read back through a new one. The LocalDatabase collection keeps them from running
 * alongside other tests that touch the same local database.
 */
using ElroVan.Core.Data;
using Xunit;

namespace ElroVan.Tests;

[Collection("LocalDatabase")]
public class ApplicationContextTests
{
    [Fact]
    public void EnsureCreated_BuildsTheTablesWithTheSeededUsers()
    {
        using var context = new ApplicationContext();
        context.Database.EnsureCreated();

        // Ordering by Username fixes which entries the first and last index checks see, whatever
        // order the store returns.
        var usuarios = context.Usuarios.OrderBy(x => x.Username).ToList();

        Assert.Equal(13, usuarios.Count);
        Assert.Equal("usuario01", usuarios[0].Username);
        Assert.Equal("Usuario Demo 01", usuarios[0].Nombre);
        Assert.Equal("cdd14547-b462-4325-a250-be8961bc2de1", usuarios[0].UsuarioId);
        Assert.Equal("78fe89f6-55e8-49cc-ae66-c0e2745cff6c", usuarios[12].UsuarioId);
        // Every seeded user carries the same password string.
        Assert.All(usuarios, x => Assert.Equal("PASSWORD_PLACEHOLDER", x.Password));
        Assert.Empty(context.DefinicionListaPrecios.ToList());
        Assert.Empty(context.LocalStorage.ToList());
    }

    [Fact]
    public void Settings_SavedThroughOneContext_AreReadThroughAnother()
    {
        using (var context = new ApplicationContext())
        {
            context.Database.EnsureCreated();
            // Existing settings rows are cleared first, so Assert.Single below sees only the rows
            // added here.
            context.SettingsSoftland.RemoveRange(context.SettingsSoftland);
            context.SettingsJalnelia.RemoveRange(context.SettingsJalnelia);
            context.SettingsSoftland.Add(new SettingsSoftland { SettingsSoftlandId = "S1", Servidor = "localhost", Database = "ERP", Esquema = "ELRO", Username = "sa", Password = "x" });
            context.SettingsJalnelia.Add(new SettingsJalnelia { SettingJalneliaId = "J1", Servidor = "localhost", Database = "JN", GenerarTraslados = true, PorcentajePrecioBase = 12.5m });
            context.SaveChanges();
        }

        // A new context has an empty change tracker, so these reads come from the store, not from
        // entities tracked by the first context.
        using (var context = new ApplicationContext())
        {
            var softland = Assert.Single(context.SettingsSoftland.ToList());
            var jalnelia = Assert.Single(context.SettingsJalnelia.ToList());

            Assert.Equal("ELRO", softland.Esquema);
            Assert.Equal("ERP", softland.Database);
            Assert.Equal("JN", jalnelia.Database);
            Assert.True(jalnelia.GenerarTraslados);
            Assert.Equal(12.5m, jalnelia.PorcentajePrecioBase);

            // The rows are removed again so that later tests start without settings.
            context.SettingsSoftland.RemoveRange(context.SettingsSoftland);
            context.SettingsJalnelia.RemoveRange(context.SettingsJalnelia);
            context.SaveChanges();
        }
    }
}
