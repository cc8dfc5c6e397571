/*
 * Writes report rows to a new Excel workbook in the temp folder and opens it. Everything is built
 * on the class-level `spreadsheet` field: the workbook, one worksheet, a header row, the
 * stylesheet from GenerateStyleSheet, one row per item, and then the column definitions. The file
 * is saved and disposed before it is opened, and an exception while building a row disposes the
 * document before it is rethrown.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        public static void ExportarReporteConsumosAplicados(IEnumerable<ReporteConsumoAplicadoModel> data)
        {
            // A GUID file name gives each export its own file, so repeated exports never overwrite
            // one another in the temp folder.
            var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
            spreadsheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);

            WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
            workbookPart.Workbook = new Workbook();

            WorksheetPart worksheetpart = workbookPart.AddNewPart<WorksheetPart>();
            worksheetpart.Worksheet = new Worksheet(new SheetData());

            // The Sheet's Id is the relationship id of the worksheet part, which is how the
            // workbook finds that sheet's data; SheetId 1 is its number inside the workbook.
            Sheets sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
            Sheet sheet = new Sheet() { Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetpart), SheetId = 1, Name = "CONSUMOS APLICADOS" };

            if (sheets != null)
                sheets.Append(sheet);

            // All header cells use style 2, and data cells use styles 1, 3 and 4. These numbers
            // are indexes into the cell formats built by GenerateStyleSheet, so they must stay in
            // step with it.
            var headerRow = new Row(new Cell { CellValue = new CellValue("FECHA"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("ORDEN"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("USUARIO APLICA"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("CONSUMO SOFTLAND"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("CANT CONSUMIDA"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("ARTICULO"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("CODIGO FABRICA"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("DESCRIPCION"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("COSTO"), DataType = CellValues.String, StyleIndex = 2 },
                                    new Cell { CellValue = new CellValue("MARCA"), DataType = CellValues.String, StyleIndex = 2 });

            // The header is appended before any data, and rows carry no explicit index, so the
            // header lands in the first row.
            worksheetpart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

            WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();

            stylesPart.Stylesheet = GenerateStyleSheet();
            stylesPart.Stylesheet.Save();

            string desSanitized = string.Empty;
            // Empty data gives a sheet with only the header row.
            foreach (var item in data)
            {
                try
                {
                    // A null item or null description sends an empty string to SanitizeXmlString
                    // instead of null.
                    desSanitized = SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? string.Empty);

                    var rowExcel = new Row();

                    // The date is written as ISO text with the Date cell type; style 4 is what
                    // makes it display as a date. A null item or null date yields an empty text cell.
                    var fecha = new Cell { CellValue = new CellValue($"{item?.FechaAplicacion:yyyy-MM-dd}"), DataType = item?.FechaAplicacion is null ? CellValues.String : CellValues.Date, StyleIndex = 4 };

                    // Interpolating a null value yields an empty string, so missing fields become
                    // empty text cells.
                    var orden = new Cell { CellValue = new CellValue($"{item?.Orden}"), DataType = CellValues.String, StyleIndex = 1 };

                    var usuAplica = new Cell { CellValue = new CellValue($"{item?.Usuario}"), DataType = CellValues.String, StyleIndex = 1 };

                    var consumo = new Cell { CellValue = new CellValue($"{item?.ConsumoSoftland}"), DataType = CellValues.String, StyleIndex = 1 };

                    // The cost goes through invariant interpolation: a decimal comma in the text
                    // would not read as a number in the file.
                    var cant = new Cell { CellValue = new CellValue($"{item?.Cantidad}"), DataType = CellValues.Number, StyleIndex = 3 };

                    var articulo = new Cell { CellValue = new CellValue($"{item?.Articulo}"), DataType = CellValues.String, StyleIndex = 1 };

                    var codFabrica = new Cell { CellValue = new CellValue($"{item?.CodigoFabricante}"), DataType = CellValues.String, StyleIndex = 1 };

                    var desc = new Cell { CellValue = new CellValue($"{desSanitized}"), DataType = CellValues.String, StyleIndex = 1 };

                    var costo = new Cell { CellValue = new CellValue(FormattableString.Invariant($"{item?.Costo}")), DataType = CellValues.Number, StyleIndex = 3 };

                    var marca = new Cell { CellValue = new CellValue($"{item?.Marca}"), DataType = CellValues.String, StyleIndex = 1 };

                    rowExcel.Append(fecha, orden, usuAplica, consumo, cant, articulo, codFabrica, desc, costo, marca);

                    worksheetpart.Worksheet.GetFirstChild<SheetData>()?.Append(rowExcel);
                }
                catch (Exception e)
                {
                    // The document is disposed before rethrowing, so the file handle is not left
                    // open; the new exception keeps only the message.
                    spreadsheet?.Dispose();
                    throw new Exception(e.Message);
                }
            }

            // The schema requires column definitions before sheetData, so they are inserted before
            // it rather than appended after it.
            worksheetpart.Worksheet.InsertBefore(GenerateColumnsReporteConsumosAplicados(), worksheetpart.Worksheet.GetFirstChild<SheetData>());

            workbookPart.Workbook.Save();
            // Disposing flushes the package to disk and releases the file, which must happen
            // before another program opens it.
            spreadsheet.Dispose();

            // Passing the path to explorer.exe opens the file with whatever program is associated
            // with .xlsx.
            System.Diagnostics.Process.Start("explorer.exe", path);
        }
    }
}
