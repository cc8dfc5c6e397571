/*
 * Builds a single-sheet .xlsx report from a sequence of ReporteSabanaModel records, writes it to
 * the temp folder and opens it through Explorer. ExportReporteSabana creates the package in the
 * class's static spreadsheet field and adds a workbook, one worksheet registered in a Sheets list,
 * and a stylesheet from GenerateStyleSheet. It then writes one header row followed by one row per
 * record. Each cell's StyleIndex points into that stylesheet, and cells carry no references, so
 * each value's column is set only by its position in the row. The package must be disposed before
 * the file is launched, and a failing record disposes it and rethrows.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        #region Reporte Excel
        /// <summary>
        /// Makes a single foreach pass over data, so the sequence is enumerated once and rows
        /// appear in enumeration order. An empty sequence still yields a workbook holding only the
        /// header row, which is saved and opened the same way. Because the method is static and
        /// assigns spreadsheet without declaring it, that field is shared class-level state rather
        /// than something owned by this call.
        /// </summary>
        public static void ExportReporteSabana(IEnumerable<ReporteSabanaModel> data)
        {

            // The report goes to the current user's temp folder rather than a chosen location, and
            // the path is handed to Explorer at the end.
            string tempDir = System.IO.Path.GetTempPath();
            // A fresh GUID names each file, so repeated exports write separate files instead of
            // reopening or overwriting an earlier report that may still be open in a spreadsheet
            // application.
            string fileName = System.IO.Path.Combine(tempDir, $"{Guid.NewGuid()}.xlsx");
            // The document is held in the spreadsheet field, not a local, and stays open until the
            // Dispose call near the end, or until a failing row disposes it before rethrowing.
            spreadsheet = SpreadsheetDocument.Create(fileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);

            // The workbook part is the root part of the package, and every other part below is
            // added under it.
            WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
            // The Workbook element must exist before the Sheets list is appended to it two steps
            // later, because that step calls AppendChild on this element.
            workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook ();

            // The worksheet part holds the grid itself. It is linked to the workbook only through
            // the Sheet entry created below, using the relationship id the package assigns here.
            WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            // The worksheet starts with one empty SheetData child. The header and data appends
            // look it up with GetFirstChild, and the ?. there would skip the append without error
            // if this child were missing.
            worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new OpenXmlElement[] { new DocumentFormat.OpenXml.Spreadsheet.SheetData()});

            // Without a Sheets list containing a Sheet entry, the worksheet part would exist in
            // the package but the workbook would not list it as a tab.
            Sheets sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
        
                // Id is the relationship id that GetIdOfPart returns for the worksheet part, and
                // this id is how the workbook locates that sheet's XML. SheetId is 1 because this
                // is the only sheet, and Name becomes the tab label.
                Sheet sheet = new Sheet()
                {
                    Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "REPORTE SABANA"
                };
                // The single Sheet entry is attached to the workbook's Sheets list here, so the
                // workbook shows exactly one tab.
                sheets?.Append(sheet);
            

            // Every cell below sets a StyleIndex, and that index refers to a position in the cell
            // formats of this stylesheet. Reordering the formats produced by GenerateStyleSheet
            // therefore changes what indexes 1, 2 and 4 look like in the output.
            WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
            stylesPart.Stylesheet = GenerateStyleSheet();
            // Saves the stylesheet to its part right away, independent of the workbook save near
            // the end.
            stylesPart.Stylesheet.Save();

            // The header holds 58 labels, and their order must match the 58 cells passed to
            // row.Append for each record, because neither row carries cell references. Header text
            // is stored inline as CellValues.String with style 2, so no shared string table part
            // is created.
            DocumentFormat.OpenXml.Spreadsheet.Row headerRow = new DocumentFormat.OpenXml.Spreadsheet.Row(new OpenXmlElement[]
            {
            new Cell() { CellValue = new CellValue($"FECHA INGRESO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ORDEN"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue = new CellValue($"ORDEN MANUAL"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ORDEN CRM"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ORDEN COMPRA CRM"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"TIPO DE INGRESO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"COURIER"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"MARCA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"MODELO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"TIPO PRODUCTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"IMEI"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"IMEI2"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"NUMERO DE SERIE"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"OPERADOR"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"COLOR"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FALLA CLIENTE"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FALLA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DIAGNOSTICO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DETALLE DE REPARACION"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ACCESORIOS"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ESTADO FISICO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ESTADO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ESTATUS"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"TECNICO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"PRESUPUESTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"COSTO MANO DE OBRA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"COSTO REPUESTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DESCRIPCION"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"GARANTIA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"RESPONSABLE GARANTIA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"GAMA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"NIVEL"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"COBRO GARANTIA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FECHA DE COMPRA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FACTURA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ESTADO PRESUPUESTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DETALLE LLAMADA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"CLIENTE"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"LUGAR DE COMPRA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"AGENCIA ENVIA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"NUMERO DE CONTACTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"EMAIL"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DIRECCION"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"TIPO DOCUMENTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DOCUMENTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FECHA DE REPARACION"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FECHA DE ENTREGA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"ESTADO ENTREGA IMEI"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FACTURA IMEI"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"VALOR FACTURADO IMEI"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FECHA PROGRAMADA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"FECHA PROXIMA VISITA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DIAS"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"PAIS"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"DEPARTAMENTO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"MUNICIPIO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"RECIBIDO POR"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell() { CellValue =new CellValue($"CANAL DE VENTA"), DataType = CellValues.String, StyleIndex = 2 }
            });

            // The header is appended first so it becomes the sheet's first row. Rows carry no
            // RowIndex, so their position in SheetData alone decides their row number.
            worksheetPart.Worksheet.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.SheetData>()?.Append(headerRow);

            // Every record adds exactly one row after the header. A record that throws ends the
            // whole export, because the catch below rethrows instead of skipping that record.
            foreach (var item in data)
            {
                // The try covers the building and appending of a single record's row, so an error
                // can be traced to the record currently being processed.
                try
                {


                    // The row starts empty and receives all of its cells in one Append call after
                    // every cell has been built.
                    DocumentFormat.OpenXml.Spreadsheet.Row row = new DocumentFormat.OpenXml.Spreadsheet.Row();


                    // The cells are created in a different order from the columns they end up in,
                    // and only the argument order of row.Append decides placement. IdOrden is read
                    // without item?., so a null record throws at this line and goes straight to
                    // the catch.
                    var orden = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item.IdOrden}"),
                        DataType = CellValues.Number,
                        StyleIndex = 1
                    };

                    // For text fields, ?? "" turns a null property into an empty text cell. This
                    // way every record still contributes all 58 cells, and the later columns do
                    // not shift left.
                    var ordenManual = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.OrdenManual ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var ordenCrm = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.OrdenCrm ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var ordenCompraCRM = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.OrdenCompraCrm ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // A date cell of type Date holds its value as ISO 8601 text, so the string
                    // must stay in the yyyy-MM-dd form. A null Fecha interpolates to an empty
                    // string, which is written as an empty text cell. Style 4 is the format
                    // applied to all date columns in this row.
                    var fecha = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Fecha?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.Fecha is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    // MARCA is column 8 even though this cell is built after the date cell,
                    // because placement follows the Append list.
                    var marca = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Marca ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var modelo = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Modelo ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var tipo = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Tipo ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var imei = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Imei ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var imei2 = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Imei2 ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var serialNumber = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.NumeroSerie ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // The OPERADOR column is filled from NombreOperador.
                    var operador = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.NombreOperador ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var color = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Color ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var fallaCliente = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FallaCliente ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var falla = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Falla ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var diagnostico = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Diagnostico ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var detalleReparacion = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.DetalleReparacion ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var accesorio = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Accesorio ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    var estadoFisico = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.EstadoFisico ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // Estado fills the ESTADO column, while the next cell takes ESTATUS from a
                    // different property.
                    var estado = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Estado ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // The ESTATUS column is filled from Razon, not from Estado.
                    var estatus = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Razon ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var tecnico = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Tecnico?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // Decimal cells are written with the invariant culture, so a Number cell always
                    // gets a decimal point, and a null value becomes an empty string in a Number
                    // cell. The same applies to Costo, CostoRepuesto, Nivel, CobroGarantia,
                    // ValorFacturado and Dias.
                    var presupuesto = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue(FormattableString.Invariant($"{item?.Presupuesto}")),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    // The COSTO MANO DE OBRA column is filled from Costo. For example, a Costo of
                    // 1250.5 is written as "1250.5" even when the current culture uses a comma as
                    // the decimal separator.
                    var costoReparacion = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue(FormattableString.Invariant($"{item?.Costo}")),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    // CostoRepuesto goes to the COSTO REPUESTO column, directly after the labour
                    // cost, and uses the same invariant formatting.
                    var costoRepuesto = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue(FormattableString.Invariant($"{item?.CostoRepuesto}")),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    var descripcion = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Descripcion ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var garantia = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Garantia ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var responsableGarantia = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.ResponsableGarantia ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var gama = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Gama ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // Nivel is interpolated directly, without FormattableString.Invariant, so its
                    // text follows the current culture's formatting. A null Nivel produces an
                    // empty string in a Number cell.
                    var nivel = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Nivel}"),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    // CobroGarantia is written with the invariant culture. It lands in the COBRO
                    // GARANTIA column, right after NIVEL and before the purchase date.
                    var cobroGarantia = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue(FormattableString.Invariant($"{item?.CobroGarantia}")),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    // This date cell follows the same format rule as the intake date: ISO text,
                    // and an empty text cell when FechaCompra is null.
                    var fechaCompra = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FechaCompra?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.FechaCompra is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    // Factura fills the FACTURA column next to the purchase date. The separate
                    // FACTURA IMEI column reads NumeroFactura instead.
                    var factura = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Factura ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var estadoPresupuesto = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.EstadoPresupuesto ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var detalleLlamada = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.DetalleLlamada ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var cliente = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Cliente ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // The LUGAR DE COMPRA column is filled from ClientePadre.
                    var lugarDeCompra = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.ClientePadre ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var numeroContacto = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.NumeroContacto ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var correoElectronico = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.CorreoElectronico ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var direccion = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Direccion ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var tipoDocumento = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.TipoDocumento ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var documento = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Documento ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // The repair date follows the same date rule as the other date cells: ISO text
                    // with a Date type when a value is present, and an empty text cell when
                    // FechaReparacion is null.
                    var fechaReparacion = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FechaReparacion?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.FechaReparacion is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    // The FECHA DE ENTREGA column is filled from FechaEntregaImei.
                    var fechaEntrega = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FechaEntregaImei?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.FechaEntregaImei is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    var estadoEntrega = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.EstadoEntrega ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // The FACTURA IMEI column is filled from NumeroFactura.
                    var numeroFacturaEntrega = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.NumeroFactura ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // The VALOR FACTURADO IMEI column is filled from ValorFacturado. It is written
                    // with invariant formatting, so the decimal point stays a period.
                    var valorFacturaEntrega = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue(FormattableString.Invariant($"{item?.ValorFacturado}")),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    var fechaProgramada = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FechaProgramada?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.FechaProgramada is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    // Dias is interpolated without FormattableString.Invariant, the same way as
                    // Nivel. It lands in the DIAS column after both scheduled dates.
                    var dias = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Dias}"),
                        DataType = CellValues.Number,
                        StyleIndex= 1
                    };

                    var pais = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Pais ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var departamento = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Departamento ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var municipio = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.Municipio ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    var recibido = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.RecibidoPor ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };

                    // AgenciaEnvia is built here but is placed in column 40, between LUGAR DE
                    // COMPRA and NUMERO DE CONTACTO.
                    var agenciaEnvia = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.AgenciaEnvia ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // TipoIngreso is built late but is placed in column 6, right after ORDEN
                    // COMPRA CRM.
                    var tipoIngreso = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.TipoIngreso ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // The COURIER column, column 7, is filled from NombreCourier.
                    var courier = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.NombreCourier ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    // The next-visit date follows the same date rule as the other date cells. It
                    // is placed before DIAS, in column 52.
                    var fechaProximaVisita = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.FechaProximaVisita?.ToString("yyyy-MM-dd")}"),
                        DataType = item?.FechaProximaVisita is null ? CellValues.String : CellValues.Date,
                        StyleIndex = 4
                    };

                    // CanalVenta is the last argument of row.Append, so it fills the final column,
                    // CANAL DE VENTA.
                    var canalVenta = new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    {
                        CellValue = new CellValue($"{item?.CanalVenta ?? ""}"),
                        DataType = CellValues.String,
                        StyleIndex= 1
                    };



                    // These 58 arguments must stay in the same order as the 58 header labels. To
                    // add or move a column, change the header label and this argument at the same
                    // position, or every following column will sit under the wrong heading.
                    row.Append( fecha, orden, ordenManual, ordenCrm, ordenCompraCRM, tipoIngreso, courier, marca, modelo, tipo, imei, imei2, serialNumber, operador,color,fallaCliente, falla,  diagnostico, detalleReparacion, accesorio, estadoFisico, estado, estatus, tecnico, presupuesto, costoReparacion, costoRepuesto, descripcion, garantia, responsableGarantia,  gama, nivel, cobroGarantia, fechaCompra, factura, estadoPresupuesto, detalleLlamada,
                        cliente,lugarDeCompra,agenciaEnvia,numeroContacto,correoElectronico,direccion,tipoDocumento,documento,fechaReparacion, fechaEntrega, estadoEntrega,  numeroFacturaEntrega, valorFacturaEntrega, fechaProgramada,fechaProximaVisita, dias, pais, departamento, municipio, recibido,canalVenta);
                    // The row is attached to SheetData only after all its cells have been built,
                    // so a record that throws earlier leaves no partial row in the sheet.
                    worksheetPart.Worksheet.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.SheetData>()?.Append(row);
                    }
                    catch (Exception ex)
                    {
                        // Disposing here closes the package before the exception leaves the
                        // method. The temp file is not opened afterwards.
                        spreadsheet?.Dispose();
                        // The caller receives a plain Exception carrying only the original
                        // message, without the original exception type or stack trace.
                        throw new Exception(ex.Message);
                    }
}

            // Writes the workbook element, including its Sheets list, to its part once every row
            // has been appended.
            workbookPart.Workbook.Save();

            // Dispose closes the package and releases the file. It must come before the launch
            // below, so the spreadsheet application opens a complete, unlocked file.
            spreadsheet?.Dispose();
            // Explorer opens the file with whatever application is associated with .xlsx. The
            // method returns without waiting for it, and the report remains in the temp folder.
            Process.Start("explorer.exe", fileName);

        }
        #endregion
    }
}
