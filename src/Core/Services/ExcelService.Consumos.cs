/*
 * Builds a one-sheet Excel workbook of applied consumptions in a new temp file and then asks
 * Windows Explorer to open it. The method assigns the class's static spreadsheet field, creates
 * the workbook, worksheet and styles parts, writes a header row, and then writes one row per
 * record in enumeration order. Cell styles come from GenerateStyleSheet, and the index 2 and index
 * 1 settings select entries from that stylesheet. The document is saved and disposed before the
 * file is opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;

using ElroVan.Core;



namespace ElroVan.Core.Services
{
    partial class ExcelService
    {
        public static void ExportConsumoByDates(IEnumerable<ConsumosModel> consumos)
        {
            // A GUID-based name means each export writes a new file, so an earlier export that is
            // still open is never overwritten.
            string path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");

            spreadsheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);

            WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
            workbookPart.Workbook = new Workbook();

            WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet(new SheetData());

            Sheets sheets = spreadsheet.WorkbookPart.Workbook.AppendChild(new Sheets());

            // The Id is the relationship id of the worksheet part, so this sheet entry points at
            // the SheetData that is filled below.
            Sheet sheet = new Sheet() { Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart),
                SheetId = 1, Name = "CONSUMOS APLICADOS" };

            sheets.Append(sheet);

            WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
            // Styles are attached before any cell is written, because the cells refer to the
            // stylesheet only by index.
            stylesPart.Stylesheet = GenerateStyleSheet();
            stylesPart.Stylesheet.Save();


            Row headerRow = new Row(
                new Cell() { CellValue = new CellValue("FECHA"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("COMPAÑIA"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("NUMERO APLICACION"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("ORDEN SERVICIO"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("NUMERO ITEMS"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("ESTADO CONSUMO"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("USUARIO APLICACION"), DataType = CellValues.String, StyleIndex = 2 },
                new Cell() { CellValue = new CellValue("TECNICO"), DataType = CellValues.String, StyleIndex = 2 }
                );

            // The header is appended first, so it always becomes the first row, even when consumos
            // is empty.
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

            foreach (var consumo in consumos)
            {
                try
                {

                    Row row = new Row();

                    // The date is stored as text rather than as an Excel date, and "/" in the
                    // format is replaced by the current culture's date separator.
                    Cell fchCell = new Cell() { CellValue = new CellValue($"{consumo.FchAplicacion:dd/MM/yyyy}"), DataType = CellValues.String, StyleIndex = 1 };

                    // A null text field becomes an empty cell, so each row keeps exactly eight
                    // columns aligned under the header.
                    Cell compañiaCell = new Cell() { CellValue = new CellValue(consumo?.Conjunto ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                    Cell appCell = new Cell() { CellValue = new CellValue(consumo?.NumeroAplicacion ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                    // Orden and Cantidad are marked as numbers, but a null value interpolates to
                    // an empty string.
                    Cell ordenCell = new Cell() { CellValue = new CellValue($"{consumo?.Orden}"), DataType = CellValues.Number, StyleIndex = 1 };

                    Cell itemsCell = new Cell() { CellValue = new CellValue($"{consumo?.Cantidad}"), DataType = CellValues.Number, StyleIndex = 1 };

                    Cell estadoCell = new Cell() { CellValue = new CellValue(consumo?.Estado ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                    Cell usuarioCell = new Cell() { CellValue = new CellValue(consumo?.UsuarioAplicacion ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                    Cell tecnicoCell = new Cell() { CellValue = new CellValue(consumo?.Tecnico ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                    row.Append(fchCell, compañiaCell, appCell, ordenCell, itemsCell, estadoCell, usuarioCell, tecnicoCell);

                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);

                }
                catch (Exception ex)
                {
                    // The document is disposed before the exception is rethrown, so the temp file
                    // handle is released.
                    spreadsheet?.Dispose();
                    throw new Exception(ex.Message);
                }
            }

            workbookPart.Workbook.Save();
            // The document must be disposed here so that the package is written and closed before
            // Explorer tries to open the file.
            spreadsheet.Dispose();

            // Abrir el archivo XLSX
            System.Diagnostics.Process.Start("explorer.exe", path);
        }

    }
}
