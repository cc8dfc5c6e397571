/*
 * Builds a one-sheet Excel workbook of quotations in a temporary file and then opens it. A header
 * row and one row per item are appended to the sheet data in order. The style part, the column
 * widths and the merged cells come from the class's GenerateStyleSheet,
 * GenerateCotizacionesColumns and MergeCellCotizaciones helpers. The document lives in the
 * class-level spreadsheet field, which is disposed on success and on a per-row failure.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Models;
using System;
using System.IO;
using P = DocumentFormat.OpenXml.Presentation;
using A = DocumentFormat.OpenXml.Drawing;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

namespace ElroVan.Core.Services;

internal partial class ExcelService
{
    public static void ExportarCotizaciones(IEnumerable<CotizacionesExcelModel> data)
    {
        // A GUID name gives every export its own file in the temp folder, so repeated exports
        // never overwrite each other. The file is left there after it is opened.
        var filePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");

        // The package is held in the class-level field rather than a local, so the catch block
        // below and the final cleanup both dispose the same document.
        spreadsheet = SpreadsheetDocument
                .Create(filePath,
                SpreadsheetDocumentType.Workbook);

        var workbookPart = spreadsheet.AddWorkbookPart();
        workbookPart.Workbook = new Workbook();

        var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();

        worksheetPart.Worksheet = new Worksheet(new SheetData());


        // The Sheet's Id must be the relationship id of worksheetPart, or the workbook would list
        // a sheet that points at no worksheet. SheetId 1 is enough because only this one sheet is
        // created.
        Sheets sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
        var sheet = new Sheet()
        {
            Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
            SheetId = 1,
            Name = "COTIZACIONES"
        };

        sheets?.Append(sheet);

        // These ten headers share style 2, and their order fixes the column layout that every data
        // row must follow.
        var headers = new OpenXmlElement[]{
            new Cell()
            {
                CellValue = new CellValue("FECHA"),
                DataType = CellValues.String,
                StyleIndex = 2
            },
            new Cell()
            {
                CellValue = new CellValue("LISTA DE PRECIO"),
                DataType = CellValues.String,
                StyleIndex = 2
            },
            new Cell()
            {
                CellValue = new CellValue("ORDEN"),
                DataType = CellValues.String,
                StyleIndex = 2
            },
            new Cell()
            {
                CellValue = new CellValue("CLIENTE"),
                DataType = CellValues.String,
                StyleIndex = 2
            },
            new Cell()
            {
                CellValue = new CellValue("LUGAR DE COMPRA"),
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
                CellValue = new CellValue("CODIGO FABRICA"),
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
                CellValue = new CellValue("CANTIDAD"),
                DataType = CellValues.String,
                StyleIndex = 2
            },
            new Cell()
            {
                CellValue = new CellValue("PRECIO VENTA"),
                DataType = CellValues.String,
                StyleIndex = 2
            }
        };

        // No RowIndex is set on this row or the data rows, so rows take their positions from the
        // order in which they are appended.
        var row = new Row(headers);

        worksheetPart.Worksheet.GetFirstChild<SheetData>()
            ?.Append(row);

        // StyleIndex values 1 to 4 used in this method are indexes into the cell formats built by
        // GenerateStyleSheet, so that stylesheet must define at least that many.
        var stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
        stylesPart.Stylesheet = GenerateStyleSheet();
        stylesPart.Stylesheet.Save();

        // Each item becomes one row under the header, and an empty sequence leaves only the header
        // row.
        foreach (var item in data)
        {
            try
            {
                var row2 = new Row();
                // The date is written as ISO text with the Date cell type, so the value must stay
                // in yyyy-MM-dd form. A null item or null date gives an empty text cell.
                Cell fecha = new()
                {
                    CellValue = new CellValue($"{item?.Fecha:yyyy-MM-dd}"),
                    DataType = item?.Fecha is null ? CellValues.String : CellValues.Date,
                    StyleIndex = 4
                };

                // Every text field falls back to an empty string, so a null item or a null
                // property still gives a cell and keeps the columns aligned.
                Cell listaPrecio = new()
                {
                    CellValue = new CellValue(item?.ListaPrecio ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell orden = new()
                {
                    CellValue = new CellValue(item?.Orden ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell cliente = new()
                {
                    CellValue = new CellValue(item?.Cliente ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell lugarCompra = new()
                {
                    CellValue = new CellValue(item?.LugarCompra ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell articulo = new()
                {
                    CellValue = new CellValue(item?.Articulo ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell codigoFabrica = new()
                {
                    CellValue = new CellValue(item?.CodigoFabricante ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                Cell descripcion = new()
                {
                    CellValue = new CellValue(item?.Descripcion ?? ""),
                    DataType = CellValues.String,
                    StyleIndex = 1
                };

                // The price is formatted with the invariant culture, so no decimal comma (for
                // example 12,5) reaches a Number cell. A null item writes an empty value.
                Cell cantidad = new()
                {
                    CellValue = new CellValue($"{item?.Cantidad}"),
                    DataType = CellValues.Number,
                    StyleIndex = 3
                };

                Cell precio = new()
                {
                    CellValue = new CellValue(FormattableString.Invariant($"{item?.PrecioVenta}")),
                    DataType = CellValues.Number,
                    StyleIndex = 3
                };

                // The append order must match the header order; reordering these cells would put
                // values under the wrong headings.
                row2.Append(
                    fecha,
                    listaPrecio,
                    orden,
                    cliente,
                    lugarCompra,
                    articulo,
                    codigoFabrica,
                    descripcion,
                    cantidad,
                    precio
                );

                worksheetPart.Worksheet.GetFirstChild<SheetData>()
                    ?.Append(row2);
            }
            catch (System.Exception ex)
            {
                // The document is disposed before the rethrow, and the new exception carries only
                // the original message, not its type or stack trace.
                spreadsheet?.Dispose();
                throw new System.Exception(ex.Message);
            }
        }

        var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
        // Column definitions must come before sheetData in a worksheet, which is why the columns
        // are inserted before it rather than appended.
        worksheetPart.Worksheet.InsertBefore(GenerateCotizacionesColumns(), sheetData);

        // Merged-cell ranges must come after sheetData, so they are inserted right after it. The
        // data sequence is enumerated a second time here.
        worksheetPart.Worksheet.InsertAfter(
                MergeCellCotizaciones(data),
                sheetData
            );
        

        // The workbook is saved and the package disposed before the file is opened, so the file on
        // disk is complete when it is handed to Explorer.
        workbookPart.Workbook.Save();
        spreadsheet.Dispose();

        // Passing the .xlsx path to explorer.exe opens it with whatever program the system has
        // associated with that file type.
        Process.Start("explorer.exe", filePath);
    }
}
