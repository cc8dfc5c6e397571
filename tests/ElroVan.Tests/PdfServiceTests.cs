/*
 * Checks the PDF exports of PdfService. Each export runs inside ExplorerStub.Capture, which
 * returns the path the service passed to explorer.exe. Texto reads that file back with PdfPig, and
 * the assertions look for each expected value as a substring of the extracted text. Dates are
 * expected as day/month/year.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using UglyToad.PdfPig;
using Xunit;

namespace ElroVan.Tests;

public class PdfServiceTests
{
    /// <summary>
    /// Both document tests share this requisition. Its two lines have different codes, states and
    /// warehouses, so each line's own values must appear.
    /// </summary>
    private static readonly RequisicionExcelModel Requisicion = new()
    {
        OrdenServicio = new() { OrdenServicio = 3120, Marca = "SAMSUNG", Modelo = "A54", ImeiPri = "356789012345678" },
        Requisiciones =
        [
            new() { Cantidad = 2, Codigo = "PAN-001", CodigoFabricante = "GH97-1", Descripcion = "PANTALLA LCD", Estado = "ENTREGADO", Bodega = "B01" },
            new() { Cantidad = 1, Codigo = "BAT-777", CodigoFabricante = "EB-BA5", Descripcion = "BATERIA", Estado = "PENDIENTE", Bodega = "B02" },
        ]
    };

    /// <summary>
    /// Joins the words of every page with single spaces, so a value of several words such as
    /// "PANTALLA LCD" is found only when its words come out adjacent and in that order.
    /// </summary>
    private static string Texto(string file)
    {
        using var document = PdfDocument.Open(file);
        return string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
    }

    private static void AssertLineas(string texto)
    {
        Assert.Contains("356789012345678", texto);
        // Checks every field of every line. Cantidad goes through interpolation, so 2 is looked
        // for as "2".
        foreach (var x in Requisicion.Requisiciones)
            Assert.All(new[] { $"{x.Cantidad}", x.Codigo, x.CodigoFabricante, x.Descripcion, x.Estado, x.Bodega }, v => Assert.Contains(v, texto));
    }

    [Fact]
    public void GenerarDocumentoConsumo_WritesTheConsumptionAndEveryLine()
    {
        var consumo = new ConsumosModel { Orden = 3120, FchAplicacion = new DateTime(2024, 5, 17), NumeroAplicacion = "CS-0042", Estado = "APLICADO", UsuarioAplicacion = "BODEGA1", Tecnico = "JPEREZ", Conjunto = "ELRO" };

        var file = ExplorerStub.Capture(() => PdfService.GenerarDocumentoConsumo(consumo, Requisicion));

        // Capture returns the last log line, which is the file argument the stub received.
        Assert.EndsWith(".pdf", file);
        var texto = Texto(file);
        Assert.All(new[] { "CONSUMO DE REPUESTOS", "3120", "17/05/2024", "CS-0042", "APLICADO", "BODEGA1", "JPEREZ", "ELRO", "SAMSUNG", "A54" }, v => Assert.Contains(v, texto));
        AssertLineas(texto);
    }

    [Fact]
    public void GenerarDocumentoTraslado_WritesTheTransferWithItsWarehouseAndEveryLine()
    {
        var traslado = new TrasladoModel { TrasladoId = "T1", Orden = 3120, FechaAplicacion = new DateTime(2024, 6, 3), NumeroAplicacion = "TR-0007", Estado = "PENDIENTE", UsuarioAplicacion = "BODEGA1", Tecnico = "JPEREZ", Conjunto = "ELRO", BodegaDestino = "B99" };

        var texto = Texto(ExplorerStub.Capture(() => PdfService.GenerarDocumentoTraslado(traslado, Requisicion)));

        Assert.All(new[] { "TRASLADO DE REPUESTOS", "3120", "03/06/2024", "TR-0007", "JPEREZ", "ELRO", "B99" }, v => Assert.Contains(v, texto));
        AssertLineas(texto);
    }

    [Fact]
    public void ExportarConsumosAplicados_WritesTheRangeAndEveryRow()
    {
        // The second row leaves Cantidad null and Tecnico, CodigoFabricante and Costo unset, and
        // its remaining values must still be written.
        ReporteConsumoAplicadoModel[] data =
        [
            new() { Orden = 501, FechaAplicacion = new DateTime(2024, 1, 9), Usuario = "ANA", Tecnico = "JPEREZ", ConsumoSoftland = "CS-9001", Cantidad = 3, Articulo = "PAN-001", CodigoFabricante = "GH97-1", Descripcion = "PANTALLA", Costo = 12.5m, Marca = "SAMSUNG" },
            new() { Orden = 502, FechaAplicacion = new DateTime(2024, 1, 10), Usuario = "LUIS", ConsumoSoftland = "CS-9002", Cantidad = null, Articulo = "BAT-777", Descripcion = "BATERIA", Marca = "XIAOMI" },
        ];

        var texto = Texto(ExplorerStub.Capture(() => PdfService.ExportarConsumosAplicados(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), data, "")));

        // N2 follows the current culture, so the expected text depends on the culture the tests
        // run under, for example "12.50" in en-US.
        Assert.All(new[] { "01/01/2024", "31/01/2024", "501", "09/01/2024", "ANA", "JPEREZ", "CS-9001", "GH97-1", "PANTALLA", 12.5m.ToString("N2"),
            "502", "10/01/2024", "LUIS", "CS-9002", "BAT-777", "BATERIA", "XIAOMI" }, v => Assert.Contains(v, texto));
    }
}
