/*
 * Covers the services that need JALNELIA settings and the article list of AgregarCostoMOViewModel.
 * The class sits in the LocalDatabase collection, so xUnit does not run it in parallel with other
 * classes in that collection.
 */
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
    public async Task JalneliaServices_WithoutJalneliaSettings_Throw()
    {
        // Creates the local database if it is absent, so the test expects the missing JALNELIA
        // settings to be what fails.
        using (var db = new ApplicationContext())
            db.Database.EnsureCreated();

        const string message = "Parametros de configuracion JALNELIA no estan definidos";
        Assert.Equal(message, Assert.Throws<Exception>(() => UsuarioService.GetUsuario("usuario01")).Message);
        // The two async services are passed as method groups and must fail with the same message
        // as the synchronous one.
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
        // Adding the same article again must not grow the list.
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
        // The store throws before the list changes, so the list still holds the article.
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
            // Restoring in finally brings back the previous context, if any, even when the
            // constructor throws.
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }
}
