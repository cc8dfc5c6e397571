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
                new Cell{ CellValue = new("ARTICULO"),             DataType = CellValues.String, StyleIndex = (UInt32Value)2U },
                new Cell{ CellValue = new("CODIGO FABRICANTE"),    DataType = CellValues.String, StyleIndex = (UInt32Value)2U },
                new Cell{ CellValue = new("DESCRIPCION"),          DataType = CellValues.String, StyleIndex = (UInt32Value)2U }
            );

            foreach (var bodega in bodegas)
            {
                // One header column per warehouse follows the three fixed columns, e.g. three
                // warehouses give six columns in total.
                headerRow.Append(new Cell { CellValue = new($"BODEGA {bodega.Codigo}"), DataType = CellValues.String, StyleIndex = (UInt32Value)2U });
            }

            //Add Header  
            worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(headerRow);

            //Add Items in the table.  
            foreach (var Articulo in data)
            {
                try
                {
                    Row row = new();
                    // Text values pass through SanitizeXmlString and null fields become empty
                    // strings, since a null article or field would otherwise leave the cell
                    // without a value.
                    Cell articuloCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(Articulo?.Articulo ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = (UInt32Value)1U
                    };

                    Cell codigoFabricanteCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(Articulo?.CodigoFabricante ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = (UInt32Value)1U
                    };

                    Cell descripcionCell = new()
                    {
                        CellValue = new(SanitizeXmlDocument.SanitizeXmlString(Articulo?.Descripcion ?? "") ?? ""),
                        DataType = CellValues.String,
                        StyleIndex = (UInt32Value)1U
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
                        row.Append(new Cell { CellValue = new($"{existencias.Where(x => x.Articulo.Equals(Articulo?.Articulo) && x.Bodega.Equals(bodega.Codigo))?.FirstOrDefault()?.Disponible}"), DataType = CellValues.Number, StyleIndex = (UInt32Value)1U });
                    }

                    worksheetPart.Worksheet.GetFirstChild<SheetData>()?.Append(row);
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the original exception type and stack trace are
                    // lost and the export stops at the first failing row.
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

        private static Stylesheet GenerateStyleSheet()
        {
            throw new NotImplementedException("#3");
        }

        private static Stylesheet GenerateStyleSheetRequisicion()
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateColumns()
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateColumnsRequisiciones()
        {
            throw new NotImplementedException("#3");
        }

        private static MergeCells GenerateMergeCells(int itemCount)
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateColumnsRequisicionesAsignadasTecnicos()
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateColumnsReporteConsumosAplicados()
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateCotizacionesColumns()
        {
            throw new NotImplementedException("#3");
        }

        private static MergeCells MergeCellCotizaciones(IEnumerable<CotizacionesExcelModel> data)
        {
            throw new NotImplementedException("#3");
        }

        private static Columns GenerateBakOrderColumns()
        {
            throw new NotImplementedException("#3");
        }
    }
}
