using ElroVan.Core.Data;
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace ElroVan.Tests;

[Collection("LocalDatabase")]
public class ShellTests
{
    [Fact]
    public async Task ConfiguracionLogin_WithoutJalneliaSettings_ComparesAgainstTheSeededUsers()
    {
        using var db = new ApplicationContext();
        db.Database.EnsureCreated();

        // As MainWindow.SettingsButton_Click: no JALNELIA row, so the local users are the login.
        Assert.False(db.SettingsJalnelia.Any());
        var users = await db.Usuarios.ToListAsync();
        var user = users.Where(x => x.Username == "usuario07").FirstOrDefault();

        Assert.NotNull(user);
        Assert.Equal("PASSWORD_PLACEHOLDER", user.Password);
        Assert.Null(users.Where(x => x.Username == "nadie").FirstOrDefault());
    }

    [Fact]
    public async Task JalneliaServices_WithoutJalneliaSettings_Throw()
    {
        using (var db = new ApplicationContext())
            db.Database.EnsureCreated();

        const string message = "Parametros de configuracion JALNELIA no estan definidos";
        Assert.Equal(message, Assert.Throws<Exception>(() => UsuarioService.GetUsuario("usuario01")).Message);
        Assert.Equal(message, (await Assert.ThrowsAsync<Exception>(GlobalSettingService.GetSettings)).Message);
        Assert.Equal(message, (await Assert.ThrowsAsync<Exception>(CotiCostosMOService.GetAll)).Message);
    }

    [Fact]
    public void AgregarCostoMO_AddingTheSameArticleTwice_ListsItOnce()
    {
        var vm = NewAgregarCostoMOViewModel();
        var a = new ArticuloSoftlandModel { Articulo = "MO-01" };
        var b = new ArticuloSoftlandModel { Articulo = "MO-02" };

        vm.Articulo = a;
        vm.AddCommand.Execute(null);
        vm.AddCommand.Execute(null);
        vm.Articulo = b;
        vm.AddCommand.Execute(null);

        Assert.Equal([a, b], vm.ArticulosAgregados);
    }

    [Fact]
    public void AgregarCostoMO_DeleteFailingInTheStore_KeepsTheArticleListed()
    {
        using (var db = new ApplicationContext())
            db.Database.EnsureCreated();
        var vm = NewAgregarCostoMOViewModel();
        var a = new ArticuloSoftlandModel { Articulo = "MO-01" };
        vm.ArticulosAgregados.Add(a);
        vm.ArticuloAgregado = a;

        // No SQL Server here: without JALNELIA settings the store refuses before the list changes.
        Assert.Throws<Exception>(vm.EliminarArticuloAgregado);
        Assert.Contains(a, vm.ArticulosAgregados);
    }

    /// <summary>
    /// The constructor posts its loads (Softland, JALNELIA) to the current synchronization
    /// context; without one nothing starts.
    /// </summary>
    private static AgregarCostoMOViewModel NewAgregarCostoMOViewModel()
    {
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            return new AgregarCostoMOViewModel(new FakeDialogService());
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }
}
