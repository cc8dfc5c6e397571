/*
 * Builds a single-sheet .xlsx inventory report for one warehouse in the temp folder and then opens
 * it. The workbook part, the worksheet with an empty SheetData and the Sheets list are created
 * first. Next come the stylesheet, a header row of 21 text cells with style 2, and one 21-cell row
 * per item with style 1, all appended to that same SheetData. The column definitions are inserted
 * ahead of the rows. The package is saved and closed before explorer.exe is asked to open the
 * file, because the file must be complete on disk by then.
 */
using ElroVan.Core.Functions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.XPath;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Row = DocumentFormat.OpenXml.Spreadsheet.Row;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        /// <summary>
        /// Enumerates data exactly once, with no sorting or filtering, so the rows appear in the
        /// order the sequence yields them. An empty sequence still produces a sheet holding only
        /// the header row. bodega becomes the sheet tab name, and a null value is replaced by an
        /// empty string.
        /// </summary>
        public static void ExportarReporteInventarioGeneral(IEnumerable<ReporteInventarioGeneralModel> data, string bodega)
        {
            // A GUID file name gives each export its own file, so repeated exports never overwrite
            // each other. The file is left in the temp folder after the method returns.
            string path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");

            using SpreadsheetDocument spreadsheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
            // The workbook part is the package's main part; the worksheet and style parts below
            // are added as its children, so it must exist first.
            WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
            // A new Workbook is the root element that the Sheets list is attached to; without it
            // the later AppendChild would have nothing to attach to.
            workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

            // * Crear hoja
            WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            // The worksheet starts with one empty SheetData. Every later
            // GetFirstChild<SheetData>() call returns this same element, so the header and item
            // rows end up in it in append order.
            worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new SheetData());

            // If WorkbookPart were null, the null-conditional chain would leave sheets null and
            // the sheet would silently not be registered. Here the part was created just above.
            Sheets? sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());

            // The Sheet entry ties the visible tab to the worksheet part through the relationship
            // id from GetIdOfPart. SheetId 1 is used because this is the only sheet.
            Sheet sheet = new Sheet()
            {
                Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = bodega ?? ""
            };

            // Appending the entry is what makes the worksheet reachable from the workbook; a
            // worksheet part without an entry in Sheets is not listed as a tab.
            sheets?.Append(sheet);

            // * Estilos
            WorkbookStylesPart stylePart = workbookPart.AddNewPart<WorkbookStylesPart>();
            // The header cells use StyleIndex 2 and the data cells use StyleIndex 1. These are
            // positions in the cell-format list of the stylesheet returned here, so changing that
            // list's order changes how both kinds of row look.
            stylePart.Stylesheet = GenerateStyleSheet();
            // The stylesheet is saved right away into its own part; the workbook itself is saved
            // only at the end.
            stylePart.Stylesheet.Save();

            // * Cabecera
            Row row = new Row(
                new Cell
                {
                    CellValue = new CellValue("COD. EXACTUS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("CODIGO FABRICA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("DESCRIPCION DEL ARTICULO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("EXISTENCIAS EXACTUS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("BODEGA EXACTUS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("EXISTENCIAS GSPN"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("MARCA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("UBICACION"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("FISICO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("AVERIA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("ASIGNADO A TECNICO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("FACTURA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("ODS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("SUMA TOTAL"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("EXACTUS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("GSPN"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("AJUSTES POR CONSUMOS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("No DE DOCUMENTO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("INVENTARIO AJUSTADO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell
                {
                    CellValue = new CellValue("COMENTARIOS"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                 new Cell
                 {
                    CellValue = new CellValue("COSTO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                }
            );

            // * Agrega a fila a la hoja
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);

            // Each element becomes one row, directly below the header. Null elements are allowed:
            // the item?. accesses turn their text fields into empty strings instead of throwing.
            foreach (var item in data)
            {
                // The try only wraps building and appending the row, so a failure on one item
                // stops the whole export.
                try
                {
                    // The cells carry no CellReference, so each one lands in the next column by
                    // position and must stay in the same order as the 21 header cells. For
                    // example, the fourth cell, CantidadDisponible, falls under EXISTENCIAS
                    // EXACTUS. The sixth and eighth cells (EXISTENCIAS GSPN, UBICACION) are blank
                    // text. FISICO through INVENTARIO AJUSTADO are numeric zeros, except No DE
                    // DOCUMENTO, which is blank text, and COMENTARIOS is blank. Numbers are
                    // formatted with the invariant culture, so the decimal separator is always '.'
                    // whatever the machine's culture. For example, a Costo of 1234.5 is written as
                    // "1234.50" by the F2 format.
                    Row rowItem = new Row(
                        new Cell
                        {
                            CellValue = new CellValue(item?.Articulo ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(item?.CodigoFabrica ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? string.Empty)),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(FormattableString.Invariant($"{item?.CantidadDisponible}")),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(item?.Bodega ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(item?.Marca ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell { CellValue = new CellValue("0"), DataType = CellValues.Number, StyleIndex = 1 }, // AJUSTES POR CONSUMOS
                        new Cell
                        {
                            CellValue = new CellValue(""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue("0"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell
                        {
                            CellValue = new CellValue(FormattableString.Invariant($"{item?.Costo:F2}")),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        }
                    );

                    // Rows carry no RowIndex either, so append order decides their position: the
                    // header is row 1 and the first item is row 2.
                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(rowItem);
                }
                catch(System.Exception ex)
                {
                    // The new exception keeps only the message text of the caught one, so callers
                    // see a plain Exception with neither the original type nor its stack trace.
                    throw new System.Exception(ex.Message);
                }
            }

            // The SheetData is fetched again to serve as the anchor for the insertion that
            // follows.
            SheetData sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

            // In the worksheet XML schema, the column definitions element must come before
            // sheetData. Inserting it before the anchor keeps that order, whereas appending it
            // after the rows would put the elements in the wrong order for Excel.
            worksheetPart.Worksheet.InsertBefore(GenerateColumnsRequisicionesAsignadasTecnicos(), sheetData);

            // Saving writes the workbook XML, including the Sheets list built above, into its
            // part.
            workbookPart.Workbook.Save();
            // The package is closed here rather than at the end of the using scope so the file is
            // fully written and released before another process opens it.
            spreadsheet.Dispose();

            // Passing the file path to explorer.exe opens the report with whatever application is
            // registered for .xlsx files. The method does not wait for that application.
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = path,
            });
        }
    }
}
