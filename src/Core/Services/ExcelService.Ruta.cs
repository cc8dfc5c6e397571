/*
 * Builds an Excel workbook for one route, with a header row and one row per service order, then
 * opens it. The sheet is named after the route's date. Each order becomes a row of sixteen cells
 * in the same order as the headers. The document is held in the class-level spreadsheet member,
 * created here and disposed either after the final save or inside the row loop's catch. After
 * disposal the temporary file is handed to Windows Explorer.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        public static void ExportRuta(RutaModel ruta, IEnumerable<OrdenServicioJalneliaModel> detalles)
        {
                // A new GUID file name in the temp folder keeps repeated exports from overwriting
                // or locking each other's files.
                string path = System.IO.Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
                spreadsheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
                var workbookpart = spreadsheet.AddWorkbookPart();
                workbookpart.Workbook = new Workbook();

                WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                // The Sheets collection must exist before a sheet can be registered. The Id links
                // the sheet entry to the worksheet part created above.
                Sheets sheets = spreadsheet.WorkbookPart.Workbook.AppendChild<Sheets>(new Sheets());

                // The name is "RUTAS " plus the date as dd.MM.yyyy, which is 16 characters and
                // within Excel's 31-character limit for sheet names.
                Sheet sheet = new Sheet
                {
                    Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = $"RUTAS {ruta.Fecha:dd.MM.yyyy}"
                };
                sheets.Append(sheet);

                WorkbookStylesPart stylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
                // The StyleIndex values 1, 2 and 3 used below are positions in the stylesheet
                // returned here, so reordering its formats changes how every cell looks.
                stylesPart.Stylesheet = GenerateStyleSheet();
                stylesPart.Stylesheet.Save();

                Row headerRow = new Row(
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ORDEN"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ORDEN MANUAL"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("MARCA"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("MODELO"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("IMEI"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("NUMERO DE SERIE"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("DETALLE DE REPARACION"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ACCESORIOS"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ESTADO FISICO"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ESTADO"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("ESTATUS"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("PRESUPUESTO"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("COSTO MANO DE OBRA"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("COSTO REPUESTO"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("GARANTIA"), StyleIndex = 2 },
                    new Cell { DataType = CellValues.String, CellValue = new CellValue("RESPONSABLE GARANTIA"), StyleIndex = 2 }
                );
                // SheetData was created with the worksheet, so the lookup finds it and rows are
                // appended in the order the loop produces them.
                worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

                foreach (var detalle in detalles)
                {
                    // A null entry in detalles throws when the first cell reads OrdenServicio,
                    // since that access has no null check. Any such failure lands in the catch
                    // below.
                    try
                    { 
                        // Cell order must match the header row. The text cells use an empty string
                        // when the value is null.
                        Row row = new Row(
                            new Cell { DataType = CellValues.Number, CellValue = new CellValue($"{detalle.OrdenServicio}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.OrdenManual??""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Marca ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Modelo ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.ImeiPri ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.NumeroSerie ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.DetalleReparacion ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Accesorios ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.EstadoFisico ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Estado ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Razon ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.Number, CellValue = new CellValue(FormattableString.Invariant($"{detalle?.Presupuesto}")), StyleIndex = 3 },
                            new Cell { DataType = CellValues.Number, CellValue = new CellValue(FormattableString.Invariant($"{detalle?.CostoManoObra}")), StyleIndex = 3 },
                            new Cell { DataType = CellValues.Number, CellValue = new CellValue(FormattableString.Invariant($"{detalle?.CostoRepuesto}")), StyleIndex = 3 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.Garantia ?? ""}"), StyleIndex = 1 },
                            new Cell { DataType = CellValues.String, CellValue = new CellValue($"{detalle?.ResponsableGarantia ?? ""}"), StyleIndex = 1 }
                        );
                        worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);
                    }
                    catch (Exception ex)
                    {
                        // Disposing here releases the file before the error leaves the method.
                        // Only the original message is carried into the new exception.
                        spreadsheet?.Dispose();
                        throw new Exception(ex.Message);
                    }
                }

                // The workbook is saved before disposal. Disposing the SpreadsheetDocument closes
                // the package and writes it to disk, so the file is complete before Explorer opens
                // it.
                workbookpart.Workbook.Save();
                spreadsheet.Dispose();

                // Passing the file path to explorer.exe opens the workbook with the program
                // associated with .xlsx files.
                Process.Start("explorer.exe", path);
        }
    }
}
