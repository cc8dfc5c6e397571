/*
 * Builds an Excel workbook in a temporary file from a sequence of requisition records assigned to
 * technicians, then opens it. The workbook has one header row and one row per record. The method
 * works through the static spreadsheet field shared by the partial class. It relies on
 * GenerateStyleSheet to supply the style indexes used here (2 for headers, 1 for data) and on
 * GenerateColumnsRequisicionesAsignadasTecnicos to define the columns. The order of steps matters:
 * the parts are created, the rows are appended, the columns are inserted, the workbook is saved
 * and disposed, and only then is the file opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using ElroVan.Core.Functions;
using ElroVan.Models;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows;
using System.IO;
using DocumentFormat.OpenXml;
using System.Diagnostics;
using System.Transactions;
using System.Windows.Controls;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        /// <summary>
        /// Writes the ten-column sheet and launches the resulting file; an empty sequence still
        /// produces a sheet with only the header row.
        /// </summary>
        public static void ExportarRequisicionesAsignadasTecnicos(IEnumerable<RequisicionAsignadaTecnicoModel> data)
        {
            // A GUID name keeps each export in its own file inside the temp folder, so a repeated
            // export does not overwrite an earlier one.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xlsx");
            // This assigns the class-wide spreadsheet field rather than a local, so the catch
            // block and the final dispose both act on this same document.
            spreadsheet = SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);

            var workbookpart = spreadsheet.AddWorkbookPart();
            workbookpart.Workbook = new Workbook();

            var worksheetpart = workbookpart.AddNewPart<WorksheetPart>();
            worksheetpart.Worksheet = new Worksheet(new SheetData());

            // The Sheet entry links to the worksheet part through the relationship id from
            // GetIdOfPart; without that link the worksheet would not appear as a tab.
            var sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
            var sheet = new Sheet
            {
                Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetpart),
                SheetId = 1,
                Name = "REPUESTOS ASIGNADAS A TECNICOS"
            };
            sheets?.Append(sheet);

            // The StyleIndex values on the cells refer to entries in this stylesheet, so indexes 1
            // and 2 must exist in whatever GenerateStyleSheet returns.
            var stylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
            stylesPart.Stylesheet = GenerateStyleSheet();
            stylesPart.Stylesheet.Save();

            // The header cells are in the same order as the data cells below; a column added or
            // moved in one row must change the other and the column definitions too.
            Row headerRow = new Row(
                new Cell()
                {
                    CellValue = new CellValue("FECHA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("ORDEN SERVICIO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("CANTIDAD"),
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
                    CellValue = new CellValue("CODIGO FABRICANTE"),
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
                    CellValue = new CellValue("MARCA"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("MODELO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("ESTADO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                },
                new Cell()
                {
                    CellValue = new CellValue("TECNICO"),
                    DataType = CellValues.String,
                    StyleIndex = 2
                });

            // Appended before the loop so the header becomes the first row, since cells carry no
            // explicit row or cell references.
            worksheetpart.Worksheet?.GetFirstChild<SheetData>()?.Append(headerRow);

            foreach (var item in data)
            {
                try
                {
                    // The date is written as dd/MM/yyyy text rather than a date serial, for
                    // example 05/03/2024. OrdenServicio and Cantidad are typed Number. A null
                    // field becomes an empty string.
                    Row metricRow = new Row(
                        new Cell()
                        {
                            CellValue = new CellValue($"{item?.Fecha:dd/MM/yyyy}"),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue($"{item?.OrdenServicio}"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue($"{item?.Cantidad}"),
                            DataType = CellValues.Number,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.Articulo ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.CodigoFabricante ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? "") ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.Marca ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.Modelo ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.Estado ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        },
                        new Cell()
                        {
                            CellValue = new CellValue(item?.Tecnico ?? ""),
                            DataType = CellValues.String,
                            StyleIndex = 1
                        });
                    // Each row is appended inside the try, so an error on any record stops the
                    // export at that record.
                    worksheetpart.Worksheet?.GetFirstChild<SheetData>()?.Append(metricRow);
                }
                catch (Exception ex)
                {
                    // Disposes the shared document before rethrowing. The new Exception keeps only
                    // the message, not the original exception type or stack trace.
                    spreadsheet?.Dispose();
                    throw new Exception(ex.Message);
                }
            }

            // The Columns element has to come before SheetData in a worksheet, so it is placed
            // with InsertBefore rather than appended.
            var sheetData = worksheetpart.Worksheet?.GetFirstChild<SheetData>();
            worksheetpart.Worksheet?.InsertBefore(GenerateColumnsRequisicionesAsignadasTecnicos(), sheetData);

            // Saving and then disposing writes the package to disk; the file is not complete until
            // this happens.
            workbookpart.Workbook.Save();
            spreadsheet?.Dispose();

            // Passing the file path to explorer.exe opens it with whatever application is
            // associated with .xlsx files.
            Process.Start(new ProcessStartInfo(@"explorer.exe", file));
        }
    }
}
