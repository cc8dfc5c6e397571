/*
 * Tests for quote searching, refreshing and Excel row flattening. Busqueda filters the view
 * model's Temporal list into Cotizaciones. RefreshCommand must clear IsRefresh even when its load
 * fails. ToCotizacionesExcel turns quotes plus their lines into one row per line, repeating the
 * quote's header fields.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using Xunit;

namespace ElroVan.Tests;

// The view model's constructor starts its load on Task.Run; without SQL Server that task only
// faults (unobserved), reading the local database on the way.
[Collection("LocalDatabase")]
public class CotizacionesTests
{
    [Fact]
    public void Busqueda_FiltersTemporalByClienteIgnoringCase_Orden_Numero_AndEmptyRestores()
    {
        var ana = new CotizacionModel { CotizacionId = "A", Cliente = "ANA PEREZ", Orden = "1001", Numero = 7 };
        var sinCliente = new CotizacionModel { CotizacionId = "B", Orden = "2002", Numero = 15 };
        var luis = new CotizacionModel { CotizacionId = "C", Cliente = "LUIS", Numero = 30 };
        // Setting Temporal directly gives the filter a known list with no database involved.
        var viewModel = new CotizacionViewModel { Temporal = [ana, sinCliente, luis] };

        // Lowercase text still matches the uppercase Cliente; the quote with no Cliente is not
        // matched here, yet it is still searchable by Orden below.
        viewModel.Busqueda = "ana";
        Assert.Equal([ana], viewModel.Cotizaciones);
        viewModel.Busqueda = "2002";
        Assert.Equal([sinCliente], viewModel.Cotizaciones);
        // Only one quote has 30 as its Numero, and that quote has no Orden, so this match must
        // come from Numero.
        viewModel.Busqueda = "30";
        Assert.Equal([luis], viewModel.Cotizaciones);
        // An empty search brings back the whole list in its original order.
        viewModel.Busqueda = "";
        Assert.Equal([ana, sinCliente, luis], viewModel.Cotizaciones);
    }

    [Fact]
    public async Task Refresh_FailingLoad_EndsTheRefresh()
    {
        var viewModel = new CotizacionViewModel();

        // No SQL Server here, so the load fails.
        InlineSynchronizationContext.Run(() => viewModel.RefreshCommand.Execute(null));

        // Polls up to 100 times at 50 ms, about five seconds, for the failed load to reset
        // IsRefresh before asserting.
        for (int i = 0; i < 100 && viewModel.IsRefresh; i++)
            await Task.Delay(50);
        Assert.False(viewModel.IsRefresh);
    }

    [Fact]
    public void ToCotizacionesExcel_GivesOneRowPerLineOfTheListedQuotes_WithTheHeaderRepeated()
    {
        var fecha = new DateTime(2024, 5, 2);
        var uno = new CotizacionModel { CotizacionId = "1", Fecha = fecha, Orden = "55", Cliente = "ANA", ListaPrecio = "BASE" };
        var dos = new CotizacionModel { CotizacionId = "2", Orden = "56", Cliente = "LUIS" };
        var sinLineas = new CotizacionModel { CotizacionId = "3" };
        var lineas = new[]
        {
            new CotizacionLineaModel { CotizacionId = "2", Codigo = "C", Cantidad = 1 },
            new CotizacionLineaModel { CotizacionId = "1", Codigo = "A", CodFabricante = "FA", Descripcion = "PANTALLA", Precio = 10, Porcentaje = 1.25m, Cantidad = 3 },
            new CotizacionLineaModel { CotizacionId = "9", Codigo = "X" },
            new CotizacionLineaModel { CotizacionId = "1", Codigo = "B", Cantidad = 2 },
        };

        // The line for quote 9 has no listed quote and is dropped; sinLineas has no lines and
        // yields no row.
        var rows = CotizacionService.ToCotizacionesExcel([uno, dos, sinLineas], lineas).ToList();

        // Rows follow the order of the quotes, then of their lines: quote 1's A and B come before
        // quote 2's C, even though C is first in the input.
        Assert.Equal(["A", "B", "C"], rows.Select(x => x.Articulo));
        Assert.All(rows.Take(2), x => Assert.Equal(("1", fecha, "55", "ANA", "BASE"), (x.CotizacionId, x.Fecha, x.Orden, x.Cliente, x.ListaPrecio)));
        Assert.Equal(("2", "56", "LUIS"), (rows[2].CotizacionId, rows[2].Orden, rows[2].Cliente));
        // PrecioVenta is Precio times Porcentaje, 10 × 1.25 = 12.5, and Subtotal is that times
        // Cantidad, 12.5 × 3 = 37.5.
        Assert.Equal(("FA", "PANTALLA", 3, 10m, 1.25m, 12.5m, 37.5m),
            (rows[0].CodigoFabricante, rows[0].Descripcion, rows[0].Cantidad, rows[0].Precio, rows[0].Porcentaje, rows[0].PrecioVenta, rows[0].Subtotal));
    }
}
