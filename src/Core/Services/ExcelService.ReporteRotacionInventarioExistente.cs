/*
 * Builds an inventory-rotation report as an .xlsx file in the temp folder and then opens it. The
 * method creates a workbook with a single sheet and writes a styled header row. It then appends
 * one data row per input item in the same fourteen-column order, inserts column definitions ahead
 * of the sheet data, saves, and closes the document. The open document is held in the class's
 * shared spreadsheet field, which this method both assigns and disposes. Header cells use style
 * index 2 and data cells use style index 1 from the generated stylesheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Diagnostics;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        /// <summary>
        /// Enumerates data once and adds one row per item, so an empty sequence yields a sheet with
        /// only the header row. A null item gives empty strings for the text columns and empty
        /// values for the numeric and date columns. If building any row throws, the document is
        /// disposed and a new exception carrying only the original message is thrown, so no file is
        /// opened.
        /// </summary>
        public static void ExportarReporteRotacionInventarioExistente(IEnumerable<ReporteRotacionInventarioExistenteModel> data)
        {
            // A fresh GUID name gives each export its own file, so a report still open from an
            // earlier run does not block writing a new one.
            string filePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
            // The spreadsheet handle is assigned here and disposed at the end of this method, or by
            // a failing row before it rethrows.
            // Nothing between these two points should keep it open or reuse it.
            spreadsheet = SpreadsheetDocument.Create(filePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            // The workbook part is the package root; the worksheet part and styles part below are
            // added as its children.
            WorkbookPart workbookpart = spreadsheet.AddWorkbookPart();
            workbookpart.Workbook = new Workbook();
            WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
            // The sheet starts with one empty SheetData, which is the element every later row,
            // header included, is appended to.
            worksheetPart.Worksheet = new Worksheet(new OpenXmlElement[] { new SheetData() });
            // Adds the Sheets list that makes the worksheet visible in the workbook. It links the
            // sheet name to the worksheet part through a relationship id.
            spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets()).Append(new OpenXmlElement[]
            {
                new Sheet()
                {
                    // GetIdOfPart returns the relationship id that AddNewPart created for the
                    // worksheet part, which is how the Sheet entry finds its data.
                    Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart) ,
                    SheetId = 1U,
                    Name = "ROTACION DE INVENTARIO"
                },
            });

            // The stylesheet must be present for the StyleIndex values 1 and 2 used on the cells
            // to resolve to actual formats.
            WorkbookStylesPart stylePart = workbookpart.AddNewPart<WorkbookStylesPart>();
            stylePart.Stylesheet = GenerateStyleSheet();
            stylePart.Stylesheet.Save();


            // The header's column order must match the cell order built for each data row below;
            // reordering one without the other shifts values under the wrong headings.
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(
                new OpenXmlElement[]
                {
                    new Row(
                        new Cell()
                        {
                            CellValue  = new CellValue("SOFTLAND"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("FABRICANTE"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("DESCRIPCION"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("CANT DISP"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("COSTO UNI"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("COSTO TOTAL"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("BODEGA"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("ULTIMO INGRESO"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("ULTIMO MOVI"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("ULTIMA TRANSAC"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("MESES ULTIMA TRANSAC"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("ROTACION"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("TIPO"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        },
                        new Cell()
                        {
                            CellValue  = new CellValue("MARCA"),
                            DataType = CellValues.String,
                            StyleIndex = 2
                        })
                });


            foreach (var item in data)
            {
                try
                {
                    // Rows carry no RowIndex, so their position in the sheet follows the order in
                    // which they are appended after the header.
                    Row row = new Row();
                    // Only the description is passed through SanitizeXmlString; the other text
                    // fields are written as they come. Numeric cells are formatted with
                    // FormattableString.Invariant so a value such as 12.5 is written as "12.5"
                    // whatever the current culture, which number-typed cells need.
                    row.Append(new OpenXmlElement[]
                    {
                           new Cell()
                           {
                               // Null text fields become empty strings, so every row still has
                               // fourteen cells and the columns stay aligned.
                               CellValue = new CellValue(item?.Articulo??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.Fabricante??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? string.Empty)),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(FormattableString.Invariant($"{item?.CantidadDisponible}")),
                               DataType = CellValues.Number,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(FormattableString.Invariant($"{item?.CostoPromedioLocal}")),
                               DataType = CellValues.Number,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(FormattableString.Invariant($"{item?.CostoTotal}")),
                               DataType = CellValues.Number,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.Bodega??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue($"{item?.UltimaFechaCompra.ToString("dd/MM/yyyy")}"),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue($"{item?.UltimaFechaMovimiento.ToString("dd/MM/yyyy")}"),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.UltimaTransaccionInventario??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue($"{item?.MesesUltimoMovimiento}"),
                               DataType = CellValues.Number,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.CategoriaRotacion??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.Tipo??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                           new Cell()
                           {
                               CellValue = new CellValue(item?.Marca??""),
                               DataType = CellValues.String,
                               StyleIndex = 1
                           },
                    });
                    // Each finished row is appended to the same SheetData that holds the header,
                    // directly after the previous row.
                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(new OpenXmlElement[]
                    {
                        row
                    });
                }
                catch (Exception ex)
                {
                    // Disposing here releases the file handle on the temp file before the error
                    // leaves the method.
                    spreadsheet?.Dispose();
                    // Only the message is carried over into the new exception.
                    throw new Exception(ex.Message);
                }
            }
            // The column definitions are inserted before SheetData because the worksheet schema
            // requires the Columns element to precede the sheet data. Inserting it after the rows
            // are written still puts it in the right place.
            var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            worksheetPart.Worksheet.InsertBefore(GenerateColumnsRequisicionesAsignadasTecnicos(), sheetData);
            // Saves the workbook part; the worksheet and styles parts are written out when the
            // package is disposed on the next line.
            workbookpart.Workbook.Save();
            // Disposing flushes the package to disk and closes the file, which must happen before
            // it is opened; otherwise the viewer could find it locked or incomplete.
            spreadsheet.Dispose();
            // Passing the .xlsx path to explorer.exe opens the file with whatever application is
            // associated with that extension.
            Process.Start("explorer.exe", filePath);
        }
    }
}
