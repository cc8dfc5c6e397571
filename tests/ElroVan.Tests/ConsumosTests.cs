using ElroVan.Models;
using ElroVan.ViewModels;
using Xunit;

namespace ElroVan.Tests;

// ConsumosViewmodel is left out: its Busqueda setter calls App.Current.Dispatcher (WPF) and its
// constructor starts the SQL load through an async void, neither of which can run in this host.
// TrasladoViewModel's load runs as a discarded Task, so its failure here (no JALNELIA) stays in it;
// it reads the local database, hence the collection.
[Collection("LocalDatabase")]
public class ConsumosTests
{
    [Fact]
    public void TrasladoBusqueda_FiltersByOrdenOrNumero_AndEmptyTextRestoresTheList()
    {
        var viewModel = new TrasladoViewModel();
        TrasladoModel a = new() { Orden = 3120, NumeroAplicacion = "TR-0001" },
            b = new() { Orden = 45, NumeroAplicacion = "TR-0002" },
            sinNumero = new() { Orden = 12, NumeroAplicacion = null! };
        viewModel.Temporal = [a, b, sinNumero];

        viewModel.Busqueda = "12";
        Assert.Equal([a], viewModel.Traslados);

        viewModel.Busqueda = "tr-0002";
        Assert.Equal([b], viewModel.Traslados);

        viewModel.Busqueda = "";
        Assert.Equal([a, b, sinNumero], viewModel.Traslados);
    }
}
