using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ElroVan.Core.Services
{
    internal partial class ExcelService
    {
        /// <summary>
        /// Held in a static field, so concurrent exports would share and overwrite the same
        /// document reference.
        /// </summary>
        private static SpreadsheetDocument spreadsheet;

        public ExcelService()
        {
        }

        /// <summary>
        /// Export to Excel File 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bodegas"></param>
        /// <param name="existencias"></param>
        public static void ExportArticulos(IEnumerable<ArticuloJalneliaModel> data, IEnumerable<BodegaJalneliaModel> bodegas, IEnumerable<ArticuloExistenciaJalneliaModel> existencias)
        {
            //Set the location for file to be created.  
            string fileNameWithLocation = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");

            //Create a spreadsheet document by supplying the filepath.  
            //By default, AutoSave = true, Editable = true, and Type = xlsx.  
            spreadsheet = SpreadsheetDocument.Create(fileNameWithLocation, SpreadsheetDocumentType.Workbook);

            //Create the Excel file contents.  
            //This function is used to create the root part of Spreadsheet document.  
            var workbookpart = spreadsheet.AddWorkbookPart();
            workbookpart.Workbook = new Workbook();

            //Add a WorksheetPart to the WorkbookPart.
            var worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet(new SheetData());

            //Save Info Sheet
            spreadsheet.WorkbookPart?.Workbook.AppendChild(new Sheets()).Append(new Sheet()
            {
                Id = spreadsheet.WorkbookPart?.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = "ARTICULOS JALNELIA"
            });

            // Cells below refer to style indexes 1 and 2, which must exist in the stylesheet
            // produced by GenerateStyleSheet.
            var stylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
            stylesPart.Stylesheet = GenerateStyleSheet();
            stylesPart.Stylesheet.Save(); //The WorkbookStylesPart object is created and saved.  

            var headerRow = new Row(
                new Cell{ CellValue = new("ARTICULO"),             DataType = CellValues.String, StyleIndex = 2 },
                new Cell{ CellValue = new("CODIGO FABRICANTE"),    DataType = CellValues.String, StyleIndex = 2 },
                new Cell{ CellValue = new("DESCRIPCION"),          DataType = CellValues.String, StyleIndex = 2 }
            );

            foreach (var bodega in bodegas)
            {
                // One header column per warehouse follows the three fixed columns, e.g. three
                // warehouses give six columns in total.
                headerRow.Append(new Cell { CellValue = new($"BODEGA {bodega.Codigo}"), DataType = CellValues.String, StyleIndex = 2 });
            }

            //Add Header  
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

            //Add Items in the table.  
            foreach (var articulo in data)
            {
                try
                {
                    Row row = new();
                    // Text values pass through SanitizeXmlString and null fields become empty
                    // strings, since a null article or field would otherwise leave the cell
                    // without a value.
                    Cell articuloCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(articulo?.Articulo ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    Cell codigoFabricanteCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(articulo?.CodigoFabricante ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    Cell descripcionCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(articulo?.Descripcion ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = 1
                    };

                    row.Append(articuloCell, codigoFabricanteCell, descripcionCell);

                    // Warehouse cells are appended in the same order as the header loop, so each
                    // stock value lines up under its "BODEGA" column; both loops enumerate
                    // bodegas, which must yield the same sequence each time.
                    foreach (var bodega in bodegas)
                    {
                        // Stock is looked up per product and warehouse; when no record matches,
                        // the interpolated value is empty, leaving a blank numeric cell for that
                        // warehouse.
                        row.Append(new Cell { CellValue = new(FormattableString.Invariant($"{existencias.Where(x => x.Articulo.Equals(articulo?.Articulo) && x.Bodega.Equals(bodega.Codigo))?.FirstOrDefault()?.Disponible}")), DataType = CellValues.Number, StyleIndex = 1 });
                    }

                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the original exception type and stack trace are
                    // lost and the export stops at the first failing row.
                    spreadsheet?.Dispose();
                    throw new Exception(ex.Message);
                }
            }

            //Add Columns
            var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            // Open XML requires the cols element to come before sheetData inside a worksheet, so
            // the columns are inserted ahead of the existing rows rather than appended after them.
            worksheetPart.Worksheet.InsertBefore(GenerateColumns(), sheetData);

            //Save the Workbook.  
            workbookpart.Workbook.Save();

            //Close the document handle.  
            spreadsheet.Dispose();
            // The file stays in the temp folder under a random GUID name and is handed to the
            // shell, which opens it with the associated program.
            Process.Start("explorer.exe", fileNameWithLocation);
        }

        /// <summary>
        /// Cell formats by index: 0 default, 1 body (bordered), 2 header (bold, gray fill,
        /// bordered), 3 number (#,##0.00), 4 date (built-in short date, for the Date cells).
        /// </summary>
        private static Stylesheet GenerateStyleSheet()
        {
            return new Stylesheet(
                new Fonts(new Font(), new Font(new Bold())),
                GenerateFills(),
                new Borders(new Border(), ThinBorder()),
                new CellFormats(
                    new CellFormat(),
                    new CellFormat { BorderId = 1, ApplyBorder = true },
                    new CellFormat { FontId = 1, FillId = 2, BorderId = 1, ApplyFont = true, ApplyFill = true, ApplyBorder = true },
                    new CellFormat { NumberFormatId = 4, BorderId = 1, ApplyNumberFormat = true, ApplyBorder = true },
                    new CellFormat { NumberFormatId = 14, BorderId = 1, ApplyNumberFormat = true, ApplyBorder = true }));
        }

        /// <summary>
        /// Cell formats by index: 0 default, 1 item (bordered), 2 column header (bold, gray fill,
        /// bordered, centered), 3 title (bold, 14 pt, centered), 4 signature line (bottom border).
        /// </summary>
        private static Stylesheet GenerateStyleSheetRequisicion()
        {
            return new Stylesheet(
                new Fonts(new Font(), new Font(new Bold()), new Font(new Bold(), new FontSize { Val = 14 })),
                GenerateFills(),
                new Borders(new Border(), ThinBorder(), new Border(new LeftBorder(), new RightBorder(), new TopBorder(),
                    new BottomBorder { Style = BorderStyleValues.Thin }, new DiagonalBorder())),
                new CellFormats(
                    new CellFormat(),
                    new CellFormat { BorderId = 1, ApplyBorder = true },
                    new CellFormat(new Alignment { Horizontal = HorizontalAlignmentValues.Center }) { FontId = 1, FillId = 2, BorderId = 1, ApplyFont = true, ApplyFill = true, ApplyBorder = true, ApplyAlignment = true },
                    new CellFormat(new Alignment { Horizontal = HorizontalAlignmentValues.Center }) { FontId = 2, ApplyFont = true, ApplyAlignment = true },
                    new CellFormat { BorderId = 2, ApplyBorder = true }));
        }

        // Excel expects the first two fills to be None and Gray125; the third is the header fill.
        private static Fills GenerateFills()
        {
            return new Fills(
                new Fill(new PatternFill { PatternType = PatternValues.None }),
                new Fill(new PatternFill { PatternType = PatternValues.Gray125 }),
                new Fill(new PatternFill(new ForegroundColor { Rgb = "FFD9D9D9" }) { PatternType = PatternValues.Solid }));
        }

        private static Border ThinBorder()
        {
            return new Border(
                new LeftBorder { Style = BorderStyleValues.Thin },
                new RightBorder { Style = BorderStyleValues.Thin },
                new TopBorder { Style = BorderStyleValues.Thin },
                new BottomBorder { Style = BorderStyleValues.Thin },
                new DiagonalBorder());
        }

        /// <summary>One column per width, from column A on.</summary>
        private static Columns Widths(params double[] widths)
        {
            var columns = new Columns();
            for (uint i = 0; i < widths.Length; i++)
                columns.Append(new Column { Min = i + 1, Max = i + 1, Width = widths[i], CustomWidth = true });
            return columns;
        }

        // Shared by ExportArticulos (ARTICULO, CODIGO FABRICANTE, DESCRIPCION, one column per
        // warehouse) and ExportarListaPrecios (NIVEL, ARTICULO, DESCRIPCION, PRECIO, VERSION).
        private static Columns GenerateColumns()
        {
            var columns = Widths(20, 22, 50);
            columns.Append(new Column { Min = 4, Max = 40, Width = 15, CustomWidth = true });
            return columns;
        }

        // CANT., COD, COD FABRICANTE, DESCRIPCION and its four merged blanks, ESTADO, REPUESTO
        // BUENO, REPUESTO MALO.
        private static Columns GenerateColumnsRequisiciones()
        {
            return Widths(17, 15, 20, 12, 12, 12, 12, 12, 15, 18, 18);
        }

        /// <summary>
        /// Merges for ExportRequisicion: the title across A1:K1, DESCRIPCION over D:H on the
        /// header row 8 and on the item rows 9 to 8 + itemCount, and the signature lines over
        /// B:D on rows 10, 12 and 14 + itemCount.
        /// </summary>
        private static MergeCells GenerateMergeCells(int itemCount)
        {
            var merges = new MergeCells(new MergeCell { Reference = "A1:K1" });
            for (int row = 8; row <= 8 + itemCount; row++)
                merges.Append(new MergeCell { Reference = $"D{row}:H{row}" });
            foreach (int row in new[] { 10, 12, 14 })
                merges.Append(new MergeCell { Reference = $"B{row + itemCount}:D{row + itemCount}" });
            return merges;
        }

        // Shared by sheets of 10, 14 and 21 columns whose headings differ, so one width for all.
        private static Columns GenerateColumnsRequisicionesAsignadasTecnicos()
        {
            return new Columns(new Column { Min = 1, Max = 21, Width = 20, CustomWidth = true });
        }

        private static Columns GenerateColumnsReporteConsumosAplicados()
        {
            return Widths(12, 12, 20, 20, 15, 20, 20, 50, 15, 15);
        }

        private static Columns GenerateCotizacionesColumns()
        {
            return Widths(12, 20, 12, 35, 30, 20, 20, 50, 12, 15);
        }

        /// <summary>
        /// Merges FECHA to LUGAR DE COMPRA (A:E) over the consecutive rows of one quotation; data
        /// rows start at row 2. Returns null when no quotation spans two rows, since an empty
        /// mergeCells element is not valid, and InsertAfter then adds nothing.
        /// </summary>
        private static MergeCells? MergeCellCotizaciones(IEnumerable<CotizacionesExcelModel> data)
        {
            var merges = new MergeCells();
            var ids = data.Select(x => x?.CotizacionId).ToList();
            for (int i = 0, j; i < ids.Count; i = j)
            {
                for (j = i + 1; j < ids.Count && ids[j] == ids[i]; j++) { }
                if (ids[i] != null && j - i > 1)
                    merges.Append(new MergeCell { Reference = $"A{i + 2}:E{j + 1}" });
            }
            return merges.HasChildren ? merges : null;
        }

        private static Columns GenerateBackOrderColumns()
        {
            return Widths(16, 16, 16, 40, 20, 25);
        }
    }
}
