/*
 * Tests for each ExcelService export. Every test runs one export through Export, which captures
 * the written file via ExplorerStub, validates it against the Office 2016 schema plus extra style,
 * number and date checks, and returns the sheet name, the cell texts by row and the merged ranges.
 * The tests then compare headers, values and merges. Several feed in a description containing a
 * disallowed character to show it is stripped. ExportArticulos also checks that a failing export
 * leaves its file closed.
 */
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Validation;
using ElroVan.Core.Services;
using ElroVan.Models;
using Xunit;

namespace ElroVan.Tests;

public class ExcelServiceTests
{
    // U+0001 is not allowed in XML: the exports that sanitize drop it, or the save would fail.
    private const string Bad = "\u0001";
    /// <summary>
    /// One fixed day for all date fields, so date cells have known text: day/month/year in some
    /// exports, year-month-day in others.
    /// </summary>
    private static readonly DateTime Dia = new(2025, 3, 4);

    /// <summary>
    /// Rows holds each row's cell texts in write order; Merges holds the merged range references as
    /// written.
    /// </summary>
    private record Book(string Name, List<string[]> Rows, string[] Merges)
    {
        // "B3": column letter and 1-based row, by position (the exports write no cell references).
        public string this[string cell] => Rows[int.Parse(cell[1..]) - 1][cell[0] - 'A'];
    }

    /// <summary>
    /// Runs the export under a decimal-comma culture and reads its only sheet back, checking
    /// what Excel would otherwise repair: schema order, the first two fills, every StyleIndex
    /// within cellXfs, numbers written with a dot and Date cells that hold a date.
    /// </summary>
    private static Book Export(Action export)
    {
        // The culture is restored in finally, so a failing export cannot leave the decimal-comma
        // culture on the thread for later tests.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        string file;
        // Capture runs the export and yields the path of the workbook it wrote, which is opened
        // below.
        try { file = ExplorerStub.Capture(export); }
        finally { CultureInfo.CurrentCulture = culture; }

        // Opened read-only; the using declaration releases the file when the method returns.
        using var doc = SpreadsheetDocument.Open(file, false);
        // The SDK rejects every Date cell and empty Number cells; numbers and dates are checked below.
        Assert.Empty(new OpenXmlValidator(FileFormatVersions.Office2016).Validate(doc)
            .Select(e => e.Description).Where(e => !e.StartsWith("Cell contents have invalid value")));
        var part = doc.WorkbookPart!;
        var styles = part.WorkbookStylesPart!.Stylesheet;
        // The PatternFill types are compared in order, so swapped fills also fail.
        Assert.Equal([PatternValues.None, PatternValues.Gray125], styles.Fills!.Elements<Fill>().Take(2).Select(f => f.PatternFill!.PatternType!.Value));
        var worksheet = part.WorksheetParts.Single().Worksheet;
        foreach (var cell in worksheet.Descendants<Cell>())
        {
            // A missing StyleIndex counts as 0, the default format; any index must be below the
            // number of cellXfs entries.
            Assert.InRange(cell.StyleIndex?.Value ?? 0, 0u, (uint)styles.CellFormats!.Count() - 1);
            // A cell with no DataType is a number. Only non-empty values are parsed, with the
            // invariant culture, so 5,5 fails while 5.5 passes.
            if ((cell.DataType?.Value ?? CellValues.Number) == CellValues.Number && cell.CellValue?.Text is { Length: > 0 } number)
                Assert.True(double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out _), number);
            // Date cells must hold text that parses as a date under the invariant culture.
            if (cell.DataType?.Value == CellValues.Date)
                Assert.True(DateTime.TryParse(cell.CellValue?.Text, CultureInfo.InvariantCulture, out _), cell.CellValue?.Text);
        }
        // A written cell with no CellValue reads as an empty string, so each written cell keeps
        // its column position for the Book indexer.
        return new Book(part.Workbook.Sheets!.Elements<Sheet>().Single().Name!,
            worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().Select(c => c.CellValue?.Text ?? "").ToArray()).ToList(),
            worksheet.Descendants<MergeCell>().Select(m => m.Reference!.Value!).ToArray());
    }

    [Fact]
    public void ExportArticulos_WritesOneColumnPerWarehouse()
    {
        // Each article gets one column per warehouse code in the warehouse list, filled from the
        // stock record that matches both article and warehouse.
        var book = Export(() => ExcelService.ExportArticulos(
            [new() { Articulo = "A1", CodigoFabricante = "F1", Descripcion = "PANTALLA" + Bad }, new() { Articulo = "A2", CodigoFabricante = "F2", Descripcion = "BATERIA" }],
            [new BodegaJalneliaModel { Codigo = "01" }, new BodegaJalneliaModel { Codigo = "02" }],
            [new() { Articulo = "A1", Bodega = "02", Disponible = 5.5m }, new() { Articulo = "A2", Bodega = "01", Disponible = 3 }]));

        Assert.Equal("ARTICULOS JALNELIA", book.Name);
        Assert.Equal(["ARTICULO", "CODIGO FABRICANTE", "DESCRIPCION", "BODEGA 01", "BODEGA 02"], book.Rows[0]);
        // A1 has stock only in warehouse 02, so BODEGA 01 stays empty; 5.5 keeps its dot, and the
        // bad character is gone from the description.
        Assert.Equal(["A1", "F1", "PANTALLA", "", "5.5"], book.Rows[1]);
        Assert.Equal(["A2", "F2", "BATERIA", "3", ""], book.Rows[2]);

        // A failing row (a stock record with no article) stops the export and leaves its file closed.
        var before = Directory.GetFiles(Path.GetTempPath(), "*.xlsx");
        // This stock record has no Articulo, which makes the export throw partway through writing.
        Assert.Throws<Exception>(() => ExcelService.ExportArticulos([new() { Articulo = "A1" }], [new BodegaJalneliaModel { Codigo = "01" }], [new() { Bodega = "01" }]));
        // The temp files listed before the call are excluded to find the new file. Opening it with
        // FileShare.None succeeds only if no handle is still open on it.
        using (File.Open(Assert.Single(Directory.GetFiles(Path.GetTempPath(), "*.xlsx").Except(before)), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
    }

    [Fact]
    public void ExportRequisicion_MergesDescriptionAndSignatureLines()
    {
        var requisicion = new RequisicionExcelModel
        {
            OrdenServicio = new() { OrdenServicio = 1234, Fecha = Dia, Marca = "SAMSUNG", Garantia = "FABRICA", Modelo = "A52", ImeiPri = "3550", ImeiSec = "3551", NumeroSerie = "R58M12AB", Tecnico = "JUAN" },
            Requisiciones = [new() { Cantidad = 2, Codigo = "C1", CodigoFabricante = "F1", Descripcion = "FLEX" + Bad, Estado = "NUEVO" },
                             new() { Cantidad = 1, Codigo = "C2", CodigoFabricante = "F2", Descripcion = "TAPA", Estado = "USADO" }]
        };

        var book = Export(() => ExcelService.ExportRequisicion(requisicion));

        // The sheet name carries the service order number.
        Assert.Equal("REQUISICIONES ODS 1234", book.Name);
        Assert.Equal("REQUISICION DE REPUESTOS", book["A1"]);
        // Every header cell holds the order's own value.
        Assert.EndsWith("2025", book["B2"]);
        Assert.Equal(["1234", "SAMSUNG", "FABRICA", "A52"], new[] { book["B3"], book["F3"], book["B4"], book["F4"] });
        Assert.Equal(["3550", "3551", "R58M12AB", "JUAN"], new[] { book["B5"], book["F5"], book["B6"], book["F6"] });
        // Row 8 is the item header. DESCRIPCION spans columns D to H, so E to H are empty cells
        // that the D8:H8 merge covers.
        Assert.Equal(["CANT.", "COD", "COD FABRICANTE", "DESCRIPCION", "", "", "", "", "ESTADO", "REPUESTO BUENO", "REPUESTO MALO"], book.Rows[7]);
        Assert.Equal(("2", "C1", "FLEX", "NUEVO"), (book["A9"], book["B9"], book["D9"], book["I9"]));
        Assert.Equal(("TAPA", "USADO"), (book["D10"], book["I10"]));
        // The signature labels sit on rows 12, 14 and 16, one blank row apart, each with columns B
        // to D merged beside it.
        Assert.Equal(("ENTREGA BODEGA:", "RECIBE TECNICO:", "RECIBE BODEGA:"), (book["A12"], book["A14"], book["A16"]));
        // Merges come in write order: the title, the header, one per item row, then the three
        // signatures.
        Assert.Equal(["A1:K1", "D8:H8", "D9:H9", "D10:H10", "B12:D12", "B14:D14", "B16:D16"], book.Merges);
    }

    [Fact]
    public void ExportarListaPrecios_WritesPriceAndVersionAsNumbers()
    {
        var book = Export(() => ExcelService.ExportarListaPrecios(
            [new() { Nivel = "BASE", Articulo = "A1", Descripcion = "FUNDA" + Bad, Precio = 12.5m, Version = 3 },
             new() { Nivel = "MAYORISTA", Articulo = "A2", Descripcion = "CARGADOR", Precio = 8, Version = 1 }]));

        Assert.Equal("LISTA DE PRECIOS", book.Name);
        Assert.Equal(["NIVEL PRECIO", "ARTICULO", "DESCRIPCION", "PRECIO", "VERSION"], book.Rows[0]);
        // 12.5 is written as a number with a dot despite the decimal-comma culture, and Version is
        // numeric too.
        Assert.Equal(["BASE", "A1", "FUNDA", "12.5", "3"], book.Rows[1]);
        Assert.Equal(["MAYORISTA", "A2", "CARGADOR", "8", "1"], book.Rows[2]);
    }

    [Fact]
    public void ExportarRequisicionesAsignadasTecnicos_WritesOneRowPerItem()
    {
        var book = Export(() => ExcelService.ExportarRequisicionesAsignadasTecnicos(
            [new() { Fecha = Dia, OrdenServicio = 10, Cantidad = 2, Articulo = "A1", CodigoFabricante = "F1", Descripcion = "LCD" + Bad, Marca = "LG", Modelo = "K8", Estado = "ASIGNADO", Tecnico = "ANA" },
             new() { Fecha = Dia, OrdenServicio = 11, Cantidad = 1, Articulo = "A2", Tecnico = "LUIS" }]));

        Assert.Equal("REPUESTOS ASIGNADAS A TECNICOS", book.Name);
        Assert.Equal(["FECHA", "ORDEN SERVICIO", "CANTIDAD", "ARTICULO", "CODIGO FABRICANTE", "DESCRIPCION", "MARCA", "MODELO", "ESTADO", "TECNICO"], book.Rows[0]);
        // This export writes the date in day/month/year form, and the bad character is stripped
        // from LCD.
        Assert.Equal(["04/03/2025", "10", "2", "A1", "F1", "LCD", "LG", "K8", "ASIGNADO", "ANA"], book.Rows[1]);
        // The second item sets only a few fields, yet Tecnico still lands in column J, so empty
        // fields keep their cells.
        Assert.Equal(["11", "A2", "LUIS"], new[] { book["B3"], book["D3"], book["J3"] });
    }

    [Fact]
    public void ExportarReporteRotacionInventarioExistente_WritesFourteenColumns()
    {
        var book = Export(() => ExcelService.ExportarReporteRotacionInventarioExistente(
            [new() { Articulo = "A1", Fabricante = "F1", Descripcion = "LCD" + Bad, CantidadDisponible = 3.5m, CostoPromedioLocal = 10.25m, CostoTotal = 35.875m, Bodega = "01",
                     UltimaFechaCompra = Dia, UltimaFechaMovimiento = Dia.AddDays(1), UltimaTransaccionInventario = "CONSUMO", MesesUltimoMovimiento = 4, CategoriaRotacion = "ALTA", Tipo = "REPUESTO", Marca = "LG" },
             new() { Articulo = "A2", Bodega = "02" }]));

        Assert.Equal("ROTACION DE INVENTARIO", book.Name);
        Assert.Equal(14, book.Rows[0].Length);
        Assert.Equal(("SOFTLAND", "MARCA"), (book.Rows[0][0], book.Rows[0][13]));
        // Decimals are written at their own scale: 35.875 keeps three places and 3.5 keeps one.
        Assert.Equal(["A1", "F1", "LCD", "3.5", "10.25", "35.875", "01", "04/03/2025", "05/03/2025", "CONSUMO", "4", "ALTA", "REPUESTO", "LG"], book.Rows[1]);
        // An item with only Articulo and Bodega still puts Bodega in column G.
        Assert.Equal(("A2", "02"), (book["A3"], book["G3"]));
    }

    [Fact]
    public void ExportarReporteInventarioGeneral_NamesTheSheetAfterTheWarehouse()
    {
        var book = Export(() => ExcelService.ExportarReporteInventarioGeneral(
            [new() { Articulo = "A1", CodigoFabrica = "F1", Descripcion = "LCD" + Bad, CantidadDisponible = 4.5m, Bodega = "01", Marca = "LG", Costo = 12.5m },
             new() { Articulo = "A2", CodigoFabrica = "F2", Descripcion = "TAPA", CantidadDisponible = 1, Bodega = "01", Costo = 3 }], "01, CENTRAL"));

        // The sheet takes the warehouse text passed in as its name, comma included.
        Assert.Equal("01, CENTRAL", book.Name);
        Assert.All(book.Rows, r => Assert.Equal(21, r.Length));
        Assert.Equal(("COD. EXACTUS", "COSTO"), (book.Rows[0][0], book.Rows[0][20]));
        Assert.Equal(["A1", "F1", "LCD", "4.5", "01", "", "LG", "", "0"], book.Rows[1][..9]);
        // COSTO is written with two decimals, unlike the other numeric columns: 12.5 becomes 12.50
        // and 3 becomes 3.00.
        Assert.Equal(("12.50", "3.00"), (book.Rows[1][20], book.Rows[2][20]));
    }

    [Fact]
    public void ExportConsumoByDates_WritesOneRowPerConsumo()
    {
        var book = Export(() => ExcelService.ExportConsumoByDates(
            [new() { FchAplicacion = Dia, Conjunto = "ELRO", NumeroAplicacion = "AP-1", Orden = 55, Cantidad = 3, Estado = "APLICADO", UsuarioAplicacion = "ADMIN", Tecnico = "ANA" },
             new() { FchAplicacion = Dia, Orden = 56, Cantidad = 1 }]));

        // This sheet name is the same one used by ExportarReporteConsumosAplicados below.
        Assert.Equal("CONSUMOS APLICADOS", book.Name);
        Assert.Equal(["FECHA", "COMPAÑIA", "NUMERO APLICACION", "ORDEN SERVICIO", "NUMERO ITEMS", "ESTADO CONSUMO", "USUARIO APLICACION", "TECNICO"], book.Rows[0]);
        Assert.Equal(["04/03/2025", "ELRO", "AP-1", "55", "3", "APLICADO", "ADMIN", "ANA"], book.Rows[1]);
        // Null text fields still keep their cells, so Orden and Cantidad stay in columns D and E.
        Assert.Equal(("56", "1"), (book["D3"], book["E3"]));
    }

    [Fact]
    public void ExportReporteSabana_WritesEveryColumnUnderItsHeader()
    {
        var book = Export(() => ExcelService.ExportReporteSabana(
            [new() { IdOrden = 7, Fecha = Dia, TipoIngreso = "TALLER", NombreCourier = "DHL", Marca = "LG", Presupuesto = 99.9m, FechaCompra = Dia, Dias = 3, Nivel = 2, CanalVenta = "TIENDA" },
             new() { IdOrden = 8, Fecha = Dia }]));

        Assert.Equal("REPORTE SABANA", book.Name);
        // With 58 columns per row, the values below are located by header name rather than by
        // position.
        Assert.All(book.Rows, r => Assert.Equal(58, r.Length));
        var col = book.Rows[0].ToList();
        var row = book.Rows[1];
        // Dates come out in year-month-day form here, and 99.9 keeps its dot.
        Assert.Equal(["2025-03-04", "7", "TALLER", "DHL", "LG", "99.9", "2025-03-04", "3", "2", "TIENDA"],
            new[] { "FECHA INGRESO", "ORDEN", "TIPO DE INGRESO", "COURIER", "MARCA", "PRESUPUESTO", "FECHA DE COMPRA", "DIAS", "NIVEL", "CANAL DE VENTA" }.Select(h => row[col.IndexOf(h)]));
        // The second row sets only IdOrden and Fecha, yet ORDEN still lines up under its header.
        Assert.Equal("8", book.Rows[2][col.IndexOf("ORDEN")]);
    }

    [Fact]
    public void ExportarReporteConsumosAplicados_WritesDateAndCost()
    {
        var book = Export(() => ExcelService.ExportarReporteConsumosAplicados(
            [new() { FechaAplicacion = Dia, Orden = 55, Usuario = "ADMIN", ConsumoSoftland = "CS-1", Cantidad = 2, Articulo = "A1", CodigoFabricante = "F1", Descripcion = "LCD" + Bad, Costo = 7.5m, Marca = "LG" },
             new() { FechaAplicacion = Dia, Orden = 56, Articulo = "A2", Costo = 1 }]));

        Assert.Equal("CONSUMOS APLICADOS", book.Name);
        Assert.Equal(["FECHA", "ORDEN", "USUARIO APLICA", "CONSUMO SOFTLAND", "CANT CONSUMIDA", "ARTICULO", "CODIGO FABRICA", "DESCRIPCION", "COSTO", "MARCA"], book.Rows[0]);
        // The date is in year-month-day form, and Costo 7.5 is written without padding, unlike
        // COSTO in the general inventory report.
        Assert.Equal(["2025-03-04", "55", "ADMIN", "CS-1", "2", "A1", "F1", "LCD", "7.5", "LG"], book.Rows[1]);
        Assert.Equal(("56", "A2", "1"), (book["B3"], book["F3"], book["I3"]));
    }

    [Fact]
    public void ExportarCotizaciones_MergesTheRowsOfOneQuotation()
    {
        // All items share the same header fields, so only the quote id and the article differ
        // between rows.
        CotizacionesExcelModel Item(string id, string articulo) =>
            new() { CotizacionId = id, Fecha = Dia, ListaPrecio = "BASE", Orden = "90", Cliente = "ACME", LugarCompra = "TIENDA", Articulo = articulo, CodigoFabricante = "F", Descripcion = "LCD", Cantidad = 2, PrecioVenta = 10.5m };

        var book = Export(() => ExcelService.ExportarCotizaciones([Item("C1", "A1"), Item("C1", "A2"), Item("C2", "A3")]));

        Assert.Equal("COTIZACIONES", book.Name);
        Assert.Equal(["FECHA", "LISTA DE PRECIO", "ORDEN", "CLIENTE", "LUGAR DE COMPRA", "ARTICULO", "CODIGO FABRICA", "DESCRIPCION", "CANTIDAD", "PRECIO VENTA"], book.Rows[0]);
        Assert.Equal(["2025-03-04", "BASE", "90", "ACME", "TIENDA", "A1", "F", "LCD", "2", "10.5"], book.Rows[1]);
        // Rows stay one per item: A2 is on row 3 and A3 on row 4.
        Assert.Equal(("A2", "A3"), (book["F3"], book["F4"]));
        // C1's two items, on rows 2 and 3, merge their shared columns A to E (FECHA to LUGAR DE
        // COMPRA); C2 stands alone and gets no merge.
        Assert.Equal(["A2:E3"], book.Merges);
        // With no quotation over two rows there is no (empty, invalid) mergeCells element.
        Assert.Empty(Export(() => ExcelService.ExportarCotizaciones([Item("C1", "A1"), Item("C2", "A2")])).Merges);
    }

    [Fact]
    public void ExportarBackOrderFacturacion_WritesDatesAsDateCells()
    {
        var book = Export(() => ExcelService.ExportarBackOrderFacturacion(
            [new() { Orden = 70, FechaOrden = Dia, Factura = "F-1", Cliente = "ACME", FechaModificacion = Dia.AddDays(2), ModificadoPor = "ADMIN" },
             new() { Orden = 71, Cliente = "BETA" }]));

        Assert.Equal("BACKORDER FACTURACION", book.Name);
        Assert.Equal(["ORDEN SERVICIO", "FECHA DE ORDEN", "FACTURA", "CLIENTE", "FECHA MODIFICACION", "MODIFICADO POR"], book.Rows[0]);
        // Both date columns use year-month-day form; FechaModificacion is two days after
        // FechaOrden.
        Assert.Equal(["70", "2025-03-04", "F-1", "ACME", "2025-03-06", "ADMIN"], book.Rows[1]);
        // The second order has no dates or invoice, yet Cliente still lands in column D.
        Assert.Equal(("71", "BETA"), (book["A3"], book["D3"]));
    }

    [Fact]
    public void ExportRuta_WritesTheOrdersOfTheRoute()
    {
        var book = Export(() => ExcelService.ExportRuta(new RutaModel { Fecha = Dia },
            [new() { OrdenServicio = 500, OrdenManual = "M-1", Marca = "LG", Razon = "REPARADO", Presupuesto = 100.5m, CostoManoObra = 20.25m, CostoRepuesto = 80, Garantia = "NO" },
             new() { OrdenServicio = 501, Marca = "HTC" }]));

        // The sheet name carries the route date with dots as separators.
        Assert.Equal("RUTAS 04.03.2025", book.Name);
        Assert.All(book.Rows, r => Assert.Equal(16, r.Length));
        Assert.Equal(("ORDEN", "ESTATUS", "RESPONSABLE GARANTIA"), (book["A1"], book["K1"], book["P1"]));
        // Columns D to J are skipped; only the filled fields are checked, at their fixed
        // positions.
        Assert.Equal(["500", "M-1", "LG", "REPARADO", "100.5", "20.25", "80", "NO"], new[] { "A2", "B2", "C2", "K2", "L2", "M2", "N2", "O2" }.Select(c => book[c]));
        // The second order sets only OrdenServicio and Marca, and both land in their own columns.
        Assert.Equal(("501", "HTC"), (book["A3"], book["C3"]));
    }
}
