/*
 * Builds a one-sheet .xlsx requisition report from a RequisicionExcelModel in the temp folder,
 * then hands the file to explorer.exe. The method creates the package parts and attaches the
 * stylesheet from GenerateStyleSheetRequisicion. It then appends rows in a fixed order: title,
 * order details, a blank row, column headers, one row per item and three signature rows. Column
 * widths from GenerateColumnsRequisiciones go before the SheetData, and merge ranges from
 * GenerateMergeCells, sized by the item count, go after it. The document is saved and disposed
 * before it is opened, so the file on disk is complete by then.
 */
using System.Diagnostics;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Core.Functions;
using ElroVan.Models;
using Path = System.IO.Path;

namespace ElroVan.Core.Services;

internal partial class ExcelService
{
    public static void ExportRequisicion(RequisicionExcelModel requisicion)
    {
        // A GUID name keeps repeated exports from overwriting each other, and the method does not
        // remove the file afterwards.
        var file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");

        // The document is not in a using block, so it is disposed explicitly, either at the end or
        // in the item loop's catch.
        SpreadsheetDocument? spreadsheet = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook);
        var workbookPart = spreadsheet.AddWorkbookPart();
        workbookPart.Workbook = new Workbook();
        var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
        worksheetPart.Worksheet = new Worksheet(new SheetData());

        // The Sheets entry links the worksheet part to the workbook through its relationship id;
        // without it the worksheet would not be listed as a sheet.
        var sheets = spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets());
        var sheet = new Sheet
        {
            Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
            SheetId = 1,
            Name = $"REQUISICIONES ODS {requisicion.OrdenServicio.OrdenServicio}"
        };
        sheets?.Append(sheet);
        
        // Every StyleIndex used below is a position in this stylesheet's cell formats, so changing
        // their order in GenerateStyleSheetRequisicion changes how these cells look.
        var workbookStylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
        workbookStylesPart.Stylesheet = GenerateStyleSheetRequisicion();
        workbookStylesPart.Stylesheet.Save();
        
        Row titleRow = new Row(
            new Cell() { CellValue = new CellValue("REQUISICION DE REPUESTOS"), DataType = CellValues.String, StyleIndex = 3}
        );
        
        // No culture is passed, so the day and month names come from the current culture.
        Row rowOds = new Row(
            new Cell() { CellValue = new CellValue("FECHA ODS:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue($"{requisicion.OrdenServicio.Fecha:dddd, dd 'de' MMMM 'de' yyyy}"), DataType = CellValues.String }
        );
        
        // Cells carry no references and are placed by order. The two empty cells push the second
        // label into column E, so each detail row reads label/value in A–B and label/value in E–F.
        Row rowOds2 = new Row(
            new Cell() { CellValue = new CellValue("ODS:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.OrdenServicio), DataType = CellValues.String },
            new Cell(),
            new Cell(),
            new Cell() { CellValue = new CellValue("MARCA:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.Marca ?? ""), DataType = CellValues.String }
        );
        
        Row rowOds3 = new Row(
            new Cell() { CellValue = new CellValue("GARANTIA:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.Garantia ?? ""), DataType = CellValues.String },
            new Cell(),
            new Cell(),
            new Cell() { CellValue = new CellValue("MODELO:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.Modelo ?? ""), DataType = CellValues.String }
        );
        
        Row rowOds4 = new Row(
            new Cell() { CellValue = new CellValue("IMEI 1:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.ImeiPri ?? ""), DataType = CellValues.String },
            new Cell(),
            new Cell(),
            new Cell() { CellValue = new CellValue("IMEI 2:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.ImeiSec ?? ""), DataType = CellValues.String }
        );
        
        Row rowOds5 = new Row(
            new Cell() { CellValue = new CellValue("NUMERO SERIE:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.NumeroSerie ?? ""), DataType = CellValues.String },
            new Cell(),
            new Cell(),
            new Cell() { CellValue = new CellValue("TECNICO:"), DataType = CellValues.String},
            new Cell() { CellValue = new CellValue(requisicion.OrdenServicio.Tecnico ?? ""), DataType = CellValues.String }
        );
        
        // This row has eleven columns, A to K. The four blank cells fill E–H so that ESTADO lands
        // in column I.
        Row headerRow = new Row(
            new Cell() { CellValue = new CellValue("CANT."), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("COD"), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("COD FABRICANTE"), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("DESCRIPCION"), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue(""), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue(""), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue(""), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue(""), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("ESTADO"), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("REPUESTO BUENO"), DataType = CellValues.String, StyleIndex = 2},
            new Cell() { CellValue = new CellValue("REPUESTO MALO"), DataType = CellValues.String, StyleIndex = 2}
        );

        // The append order fixes the sheet rows: title in row 1, details in rows 2–6, blank row 7
        // and headers in row 8, so items start at row 9.
        worksheetPart.Worksheet
            .GetFirstChild<SheetData>()
            ?.Append(titleRow, rowOds, rowOds2, rowOds3, rowOds4, rowOds5, new Row(), headerRow);

        foreach (var item in requisicion.Requisiciones)
        {
            try
            {
                Row row = new Row();

                // A null item makes the interpolation yield an empty string, which is stored as an
                // empty number cell.
                Cell cantidadCell = new Cell { CellValue = new CellValue($"{item?.Cantidad}"), DataType = CellValues.Number, StyleIndex = 1 };
                Cell codigoCell = new Cell { CellValue = new CellValue(item?.Codigo ?? ""), DataType = CellValues.String, StyleIndex = 1 };
                Cell codigoFabricanteCell = new Cell { CellValue = new CellValue(item?.CodigoFabricante ?? ""), DataType = CellValues.String, StyleIndex = 1 };
                // The description passes through SanitizeXmlString before it is stored, and a null
                // result falls back to an empty string.
                Cell descripcionCell = new Cell
                    { CellValue = new CellValue(SanitizeXmlDocument.SanitizeXmlString(item?.Descripcion ?? "") ?? ""), DataType = CellValues.String, StyleIndex = 1 };
                Cell estadoCell = new Cell { CellValue = new CellValue(item?.Estado ?? ""), DataType = CellValues.String, StyleIndex = 1 };

                // There are always eleven cells, one per header column. The four after the
                // description keep ESTADO in the ninth column, so this list must change together
                // with headerRow.
                row.Append(cantidadCell,
                    codigoCell,
                    codigoFabricanteCell,
                    descripcionCell,
                    new Cell { StyleIndex = 1 },
                    new Cell { StyleIndex = 1 },
                    new Cell { StyleIndex = 1 },
                    new Cell { StyleIndex = 1 },
                    estadoCell,
                    new Cell { StyleIndex = 1 },
                    new Cell { StyleIndex = 1 }
                );

                worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);
            }
            catch (Exception e)
            {
                // The document is disposed so the temp file is released. The new exception carries
                // only the message, so the original exception type and stack trace are not kept.
                spreadsheet?.Dispose();
                throw new Exception(e.Message);
            }
        }
        
        // Each signature row has a label in column A followed by three cells with style 4 in
        // columns B–D.
        Row entregaBodegaRow = new Row(
            new Cell() { CellValue = new CellValue("ENTREGA BODEGA:"), DataType = CellValues.String },
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4}
        );
        
        Row recibeTecnicoRow = new Row(
            new Cell() { CellValue = new CellValue("RECIBE TECNICO:"), DataType = CellValues.String },
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4}
        );
        
        Row recibeBodegaRow = new Row(
            new Cell() { CellValue = new CellValue("RECIBE BODEGA:"), DataType = CellValues.String },
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4},
            new Cell { StyleIndex = 4}
        );
        
        // With n items, the last item row is 8+n and the signature rows follow at 10+n, 12+n and
        // 14+n. For 3 items they land on rows 13, 15 and 17.
        worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(new Row(), entregaBodegaRow, new Row(), recibeTecnicoRow, new Row(), recibeBodegaRow);

        // The spreadsheet schema requires cols before sheetData and mergeCells after it, so these
        // insert calls are anchored on the SheetData element itself.
        var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
        worksheetPart.Worksheet.InsertBefore(GenerateColumnsRequisiciones(), sheetData);
        // The item count is passed so the merge ranges line up with the item rows placed from row
        // 9 onward.
        worksheetPart.Worksheet.InsertAfter(GenerateMergeCells(requisicion.Requisiciones.Count), sheetData);
 
        workbookPart.Workbook.Save();
        spreadsheet.Dispose(); // close and save excel file
        
        // Passing the path to explorer.exe opens the workbook in whatever application is
        // associated with .xlsx files.
        Process.Start("explorer.exe", file);
    }
}
