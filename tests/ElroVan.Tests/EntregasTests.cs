using ElroVan.Core.Data;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using ElroVan.ViewModels;
using Xunit;

namespace ElroVan.Tests;

/// <summary>
/// Lista de precios and Entregas. The view models start their loads on Task.Run in the
/// constructor; without SQL Server those tasks fault unobserved, which cannot reach the test host.
/// The collection keeps those loads from reading the local database while another test writes it.
/// </summary>
[Collection("LocalDatabase")]
public class EntregasTests
{
    [Fact]
    public void ListaPrecios_Busqueda_FiltersTheFullListAndAnEmptySearchRestoresIt()
    {
        var vm = new ListaPrecioViewModel();
        vm.Temporal = new(
        [
            new ListaPrecioModel { Articulo = "PAN-001", Descripcion = "Pantalla A10", Nivel = "BASE" },
            new ListaPrecioModel { Articulo = "BAT-002", Descripcion = "Bateria", CodFabricante = "XPAN77", Nivel = "BASE" },
            new ListaPrecioModel { Articulo = "CAM-003", Descripcion = "Camara", Nivel = "MAYORISTA" },
        ]);

        vm.Busqueda = "pan";
        Assert.Equal(["PAN-001", "BAT-002"], vm.ListaPrecios.Select(x => x.Articulo));

        vm.Busqueda = "mayor";
        Assert.Equal("CAM-003", Assert.Single(vm.ListaPrecios).Articulo);

        vm.Busqueda = "";
        Assert.Equal(3, vm.ListaPrecios.Count);
    }

    [Fact]
    public void RutaCreate_AgregarDetalle_AnOrderAlreadyInTheRouteIsNotAddedAgain()
    {
        var dialog = new FakeDialogService();
        var vm = new RutaCreateViewModel(dialog);
        vm.Detalles.Add(new OrdenServicioJalneliaModel { OrdenServicio = 1500 });
        vm.OrdenServicio = "1500";

        vm.AgregarDetalle();

        Assert.Single(vm.Detalles);
        Assert.Equal("", vm.OrdenServicio);
        Assert.Equal(TipoMessageDialog.Warning, Assert.Single(dialog.Messages).Tipo);
    }

    [Fact]
    public async Task Vehiculos_Save_WithoutPlaca_WarnsAndDoesNotSave()
    {
        var dialog = new FakeDialogService();
        var vm = new VehiculosViewModel(dialog);
        vm.Vehiculo = new VehiculoModel { Marca = "Toyota" };

        vm.SaveCommand.Execute(null);

        // Save checks on Task.Run; a missed check would reach VehiculoService and report an Error.
        for (int i = 0; i < 100 && dialog.Messages.Count == 0; i++)
            await Task.Delay(50);
        Assert.Equal(TipoMessageDialog.Warning, Assert.Single(dialog.Messages).Tipo);
    }

    [Fact]
    public void Conductores_Vehiculos_DeleteFailingInTheStore_ShowsTheErrorAndKeepsTheRow()
    {
        using (var db = new ApplicationContext())
            db.Database.EnsureCreated();
        var dialog = new FakeDialogService();
        var conductores = new ConductoresViewModel(dialog);
        var conductor = new ConductorModel { Nombre = "ANA" };
        conductores.Conductores.Add(conductor);
        conductores.Conductor = conductor;
        var vehiculos = new VehiculosViewModel(dialog);
        var vehiculo = new VehiculoModel { Placa = "P-123" };
        vehiculos.Vehiculos.Add(vehiculo);
        vehiculos.Vehiculo = vehiculo;

        // No SQL Server here: without JALNELIA settings both deletes throw.
        var context = InlineSynchronizationContext.Run(() =>
        {
            conductores.Delete();
            vehiculos.Delete();
        });

        Assert.Empty(context.Errors);
        Assert.Equal([TipoMessageDialog.Error, TipoMessageDialog.Error], dialog.Messages.Select(x => x.Tipo));
        Assert.Contains(conductor, conductores.Conductores);
        Assert.Contains(vehiculo, vehiculos.Vehiculos);
    }
}
