using ElroVan.Models;
using ElroVan.ViewModels;
using Xunit;

namespace ElroVan.Tests;

// The view model loads its warehouses from Softland in the background; without settings that
// load fails quietly, and it reads the local database, hence the collection.
[Collection("LocalDatabase")]
public class ReportesTests
{
    [Fact]
    public void InventarioGeneral_Bodega_IsTheFirstSelectedWarehouseAndIsRaisedWithTheSelection()
    {
        var vm = new ReporteInventarioGeneralViewModel();
        var raised = 0;
        vm.PropertyChanged += (_, e) => raised += e.PropertyName == nameof(vm.Bodega) ? 1 : 0;
        var central = new BodegaSoftlandModel { Codigo = "01", Nombre = "Central" };

        vm.BodegaSelected = [central, new BodegaSoftlandModel { Codigo = "02" }];
        Assert.Same(central, vm.Bodega);
        Assert.Equal(1, raised);

        vm.BodegaSelected = [];
        Assert.Null(vm.Bodega);
        Assert.Equal(2, raised);
    }
}
