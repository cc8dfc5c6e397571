/*
 * Builds a one-sheet price-list workbook in a new temp .xlsx file and then opens it. The document
 * is kept in the shared static spreadsheet field. Setup runs in a fixed order: workbook part,
 * worksheet, sheet entry, then stylesheet. A header row is followed by one row per item, and the
 * column definitions are inserted last. The package is disposed before the file is handed to the
 * shell.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ElroVan.Core.Services
{
    partial class ExcelService
    {
        public static void ExportarListaPrecios(IEnumerable<ListaPrecioModel> data)
        {
            // A new GUID names each export, so repeated exports never overwrite an earlier file
            // that may still be open.
            string path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
            spreadsheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
            WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
            workbookPart.Workbook = new Workbook();
            WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet(new SheetData());
            // The Sheets list is what makes the worksheet part visible in the workbook; without a
            // Sheet entry the part would exist but show no tab.
            Sheets sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
            // Id holds the relationship id of worksheetPart, which ties this tab to the SheetData
            // filled below.
            Sheet sheet = new Sheet()
            {
                Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = "LISTA DE PRECIOS"
            };
            sheets?.Append(sheet);
            // The StyleIndex values used below (1, 2 and 3) are positions in the cell formats of
            // the stylesheet from GenerateStyleSheet, so changing that stylesheet can restyle
            // these cells.
            WorkbookStylesPart stylePart = workbookPart.AddNewPart<WorkbookStylesPart>();
            stylePart.Stylesheet = GenerateStyleSheet();
            stylePart.Stylesheet.Save();
            var headerRow = new Row(
                new Cell()
                {
                    CellValue = new CellValue("NIVEL PRECIO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("ARTICULO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("DESCRIPCION"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },                
                new Cell()
                {
                    CellValue = new CellValue("PRECIO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("VERSION"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                }
            );
            // Rows carry no explicit RowIndex, so their position comes only from append order; the
            // header must be appended first to end up in row 1.
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);
            // An empty sequence still produces a file with just the header row.
            foreach (var item in data)
            {
                try
                {
                    var row = new Row();
                    // A null item is not skipped; it gives a row of empty strings and empty number
                    // cells.
                    Cell nivelCell = new Cell()
                    {
                        CellValue = new CellValue(item?.Nivel ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };
                    Cell articuloCell = new Cell()
                    {
                        CellValue = new CellValue(item?.Articulo ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };
                    // Only the description goes through SanitizeXmlString; the trailing ?? "" also
                    // covers a null result from it.
                    Cell descripcionCell = new Cell()
                    {
                        CellValue = new CellValue(SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };
                    // Invariant culture keeps the decimal point a dot, which a Number cell
                    // requires; a comma-decimal culture would write a value the spreadsheet cannot
                    // read as a number. A null item gives an empty number cell.
                    Cell precioCell = new Cell()
                    {
                        CellValue = new CellValue(item?.Precio.ToString(CultureInfo.InvariantCulture) ?? ""),
                        DataType = CellValues.Number,
                        StyleIndex = 3
                    };
                    // With a null item the interpolation yields an empty string, so the number
                    // cell is blank.
                    Cell versionCell = new Cell()
                    {
                        CellValue = new CellValue($"{item?.Version}"),
                        DataType = CellValues.Number,
                        StyleIndex = 3
                    };
                    // Cell order must match the header order: level, article, description, price,
                    // version.
                    row.Append(nivelCell, articuloCell, descripcionCell, precioCell, versionCell);
                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);
                }
                catch (Exception ex)
                {
                    // The package is closed before the error is rethrown, and the new exception
                    // carries only the original message.
                    spreadsheet?.Dispose();
                    throw new Exception(ex.Message);
                }
            }
            // Insertar columnas ANTES de SheetData (el orden dentro de <worksheet> es estricto)
            var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            worksheetPart.Worksheet.InsertBefore(GenerateColumns(), sheetData);
            workbookPart.Workbook.Save();
            // Disposing writes the package to disk and releases the file, so it must come before
            // another program opens it.
            spreadsheet.Dispose();
            // explorer.exe receives the file path and opens it with the program associated with
            // .xlsx.
            Process.Start("explorer.exe", path);
        }
    }
}
