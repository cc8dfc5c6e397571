/*
 * Builds a one-sheet Excel workbook from back-order billing details and opens it. The workbook is
 * written to a uniquely named temp file through the class's spreadsheet field. A header row is
 * followed by one row per item, with styles from GenerateStyleSheet. Column definitions from
 * GenerateBackOrderColumns are added last. The file is then saved, closed and handed to
 * explorer.exe, which opens it with the default .xlsx handler.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace ElroVan.Core.Services;

internal partial class ExcelService
{
    public static void ExportarBackOrderFacturacion(IEnumerable<BackOrderFacturacionDetalle> data)
    {
        // A GUID file name keeps exports from overwriting each other; the file is never deleted
        // here.
        var tempPath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
        spreadsheet = SpreadsheetDocument.Create(tempPath, SpreadsheetDocumentType.Workbook);
        var workbookPart = spreadsheet.AddWorkbookPart();

        workbookPart.Workbook = new Workbook();
        var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
        worksheetPart.Worksheet = new Worksheet(new SheetData());

        // The Sheet's Id is the relationship id of worksheetPart, which is how the workbook finds
        // that sheet's data.
        var sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());

        var sheet = new Sheet()
        {
            Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
            SheetId = 1,
            Name = "BACKORDER FACTURACION"
        };

        sheets?.Append(sheet);

        // The header order must match the order in which each data row's cells are appended below.
        var headerRow = new Row(
            new Cell { CellValue = new CellValue("ORDEN SERVICIO"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell { CellValue = new CellValue("FECHA DE ORDEN"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell { CellValue = new CellValue("FACTURA"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell { CellValue = new CellValue("CLIENTE"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell { CellValue = new CellValue("FECHA MODIFICACION"), DataType = CellValues.String, StyleIndex = 2 },
            new Cell { CellValue = new CellValue("MODIFICADO POR"), DataType = CellValues.String, StyleIndex = 2 }
        );

        worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

        // The StyleIndex values 1, 2 and 4 used on cells are positions in this stylesheet's cell
        // formats.
        var stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
        stylesPart.Stylesheet = GenerateStyleSheet();
        stylesPart.Stylesheet.Save();

        // Empty data gives a sheet with only the header row.
        foreach(var item in data)
        {
            try
            {

                var newRow = new Row();

                // Interpolating a null item or Orden gives an empty text cell, not an error.
                var ordenCell = new Cell()
                {
                    CellValue = new CellValue($"{item?.Orden}"),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                // Date-typed cells hold an ISO 8601 text value, here yyyy-MM-dd; a null item or
                // date gives an empty text cell.
                var fechaOrden = new Cell()
                {
                    CellValue = new CellValue($"{item?.FechaOrden:yyyy-MM-dd}"),
                    DataType = item?.FechaOrden is null ? CellValues.String : CellValues.Date,
                    StyleIndex = 4
                };

                // A null Factura, Cliente or ModificadoPor is written as empty text, so every row
                // keeps six cells.
                var facturaCell = new Cell()
                {
                    CellValue = new CellValue(item?.Factura ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                var clienteCell = new Cell()
                {
                    CellValue = new CellValue(item?.Cliente ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1,
                };

                var fechaModificacion = new Cell()
                {
                    CellValue = new CellValue($"{item?.FechaModificacion:yyyy-MM-dd}"),
                    DataType = item?.FechaModificacion is null ? CellValues.String : CellValues.Date,
                    StyleIndex = 4,
                };

                var modificadoPor = new Cell()
                {
                    CellValue = new CellValue(item?.ModificadoPor ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1,
                };

                newRow.Append(ordenCell, fechaOrden, facturaCell, clienteCell, fechaModificacion, modificadoPor);
                worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(newRow);


            }
            catch (Exception ex)
            {
                // On failure the document is disposed and a plain Exception carrying only the
                // original message is thrown.
                spreadsheet?.Dispose();
                throw new Exception(ex.Message);
            }
        }

        var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

        // OpenXML requires the Columns element to come before SheetData in the worksheet, so it is
        // inserted ahead of it.
        worksheetPart.Worksheet.InsertBefore(GenerateBackOrderColumns(), sheetData);

        workbookPart.Workbook.Save();
        // Disposing flushes and closes the package, so the file is complete and unlocked before
        // explorer opens it.
        spreadsheet.Dispose();
        System.Diagnostics.Process.Start("explorer.exe", tempPath);
    }

  
}
