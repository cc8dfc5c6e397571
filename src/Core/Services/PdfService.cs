/*
 * Builds PDF reports with iTextSharp through a single layout method, Generar. The consumption and
 * transfer documents reach Generar through GenerarRequisicion, and the applied-consumption report
 * calls it directly. Public methods only turn their models into a title, header label/value pairs,
 * column titles with relative widths and rows of strings. Generar lays these out on the page size
 * given, writes and closes the file, and only then asks Explorer to open it.
 */
using ElroVan.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Diagnostics;
using System.IO;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// Writes the consumption, transfer and applied-consumption PDFs (built-in Helvetica, no
    /// images) to a GUID-named file in the temp folder and opens it, as the Excel exports do.
    /// </summary>
    internal class PdfService
    {
        public static void GenerarDocumentoConsumo(ConsumosModel consumo, RequisicionExcelModel requisicion)
        {
            // Seven pairs here plus the three device pairs added by GenerarRequisicion give ten
            // pairs, which is twenty cells, or exactly five header rows of four cells. A null
            // value prints as an empty cell.
            GenerarRequisicion("CONSUMO DE REPUESTOS", [
                ("ORDEN DE SERVICIO", $"{consumo.Orden}"),
                ("FECHA APLICACION", $"{consumo.FchAplicacion:dd/MM/yyyy}"),
                ("NUMERO APLICACION", consumo.NumeroAplicacion),
                ("ESTADO", consumo.Estado),
                ("USUARIO APLICACION", consumo.UsuarioAplicacion),
                ("TECNICO", consumo.Tecnico),
                ("COMPAÑIA", consumo.Conjunto)], requisicion);
        }

        public static void GenerarDocumentoTraslado(TrasladoModel traslado, RequisicionExcelModel requisicion)
        {
            // Eight pairs plus the three device pairs make eleven, an odd count, so the last
            // header row holds one pair and CompleteRow pads the rest.
            GenerarRequisicion("TRASLADO DE REPUESTOS", [
                ("ORDEN DE SERVICIO", $"{traslado.Orden}"),
                ("FECHA APLICACION", $"{traslado.FechaAplicacion:dd/MM/yyyy}"),
                ("NUMERO APLICACION", traslado.NumeroAplicacion),
                ("ESTADO", traslado.Estado),
                ("USUARIO APLICACION", traslado.UsuarioAplicacion),
                ("TECNICO", traslado.Tecnico),
                ("COMPAÑIA", traslado.Conjunto),
                ("BODEGA DESTINO", traslado.BodegaDestino)], requisicion);
        }

        /// <summary>
        /// A null inicio or final interpolates to an empty string, which leaves that header value
        /// blank.
        /// </summary>
        public static void ExportarConsumosAplicados(DateTime? inicio, DateTime? final, IEnumerable<ReporteConsumoAplicadoModel> data, string usuario)
        {
            // The eleven widths sum to 30, so DESCRIPCION at 6 gets one fifth of the row on the
            // rotated, landscape letter page. Each row array below must list its eleven values in
            // the same order as these titles. Costo is formatted with N2 under the current
            // culture.
            Generar("REPORTE DE CONSUMOS APLICADOS", [
                    ("FECHA INICIO", $"{inicio:dd/MM/yyyy}"),
                    ("FECHA FINAL", $"{final:dd/MM/yyyy}"),
                    ("USUARIO", usuario)],
                [("FECHA", 2), ("ORDEN", 2), ("USUARIO APLICA", 3), ("TECNICO", 3), ("CONSUMO SOFTLAND", 3), ("CANT", 1), ("ARTICULO", 3),
                 ("CODIGO FABRICA", 3), ("DESCRIPCION", 6), ("COSTO", 2), ("MARCA", 2)],
                data.Select(x => new[] { $"{x.FechaAplicacion:dd/MM/yyyy}", $"{x.Orden}", x.Usuario, x.Tecnico, x.ConsumoSoftland, $"{x.Cantidad}",
                    x.Articulo, x.CodigoFabricante, x.Descripcion, x.Costo.ToString("N2"), x.Marca }),
                PageSize.Letter.Rotate());
        }

        /// <summary>
        /// Consumption and transfer share the device data of the order and the requisition lines.
        /// </summary>
        private static void GenerarRequisicion(string titulo, (string, string?)[] encabezado, RequisicionExcelModel requisicion)
        {
            // OrdenServicio is dereferenced directly, so it must be set before this is called.
            var orden = requisicion.OrdenServicio;
            // The device pairs are appended after the caller's pairs, so they always print last.
            // The six column widths sum to 14, which gives DESCRIPCION 5/14 of the portrait page.
            Generar(titulo, [.. encabezado, ("MARCA", orden.Marca), ("MODELO", orden.Modelo), ("IMEI", orden.ImeiPri)],
                [("CANT.", 1), ("CODIGO", 2), ("COD FABRICANTE", 2), ("DESCRIPCION", 5), ("ESTADO", 2), ("BODEGA", 2)],
                requisicion.Requisiciones.Select(x => new[] { $"{x.Cantidad}", x.Codigo, x.CodigoFabricante, x.Descripcion, x.Estado, x.Bodega }),
                PageSize.Letter);
        }

        /// <summary>
        /// A title, the header as label/value pairs two to a row, and a table of the lines with its
        /// column titles repeated on every page.
        /// </summary>
        private static void Generar(string titulo, (string Etiqueta, string? Valor)[] encabezado, (string Titulo, float Ancho)[] columnas,
            IEnumerable<string?[]> filas, Rectangle pagina)
        {
            // A new GUID per call means an earlier report is never overwritten, and nothing here
            // deletes the files.
            var file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
            // Both 8-point fonts are shared by the header and the line table, with bold used for
            // labels and column titles.
            var negrita = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8);
            var normal = FontFactory.GetFont(FontFactory.HELVETICA, 8);

            using (var stream = new FileStream(file, FileMode.Create))
            {
                // The page size comes from the caller, with 30-point margins on every side.
                var document = new Document(pagina, 30, 30, 30, 30);
                // The writer must bind the document to the stream before Open, or the content
                // would not reach the file.
                PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Paragraph(titulo, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14)) { Alignment = Element.ALIGN_CENTER, SpacingAfter = 12 });

                // The four columns are label, value, label, value with widths 2:3:2:3, so each
                // header row carries two pairs.
                var cabecera = new PdfPTable(4) { WidthPercentage = 100, SpacingAfter = 12 };
                cabecera.SetWidths([2f, 3f, 2f, 3f]);
                foreach (var (etiqueta, valor) in encabezado)
                {
                    cabecera.AddCell(new PdfPCell(new Phrase($"{etiqueta}:", negrita)) { Border = Rectangle.NO_BORDER });
                    cabecera.AddCell(new PdfPCell(new Phrase(valor ?? "", normal)) { Border = Rectangle.NO_BORDER });
                }
                // iTextSharp does not render a partly filled row, so this fills the last row when
                // the pair count is odd.
                cabecera.CompleteRow();
                document.Add(cabecera);

                // HeaderRows = 1 treats the first row added as the title row, which is why the
                // titles must be added before any data.
                var lineas = new PdfPTable(columnas.Length) { WidthPercentage = 100, HeaderRows = 1 };
                lineas.SetWidths(columnas.Select(x => x.Ancho).ToArray());
                foreach (var columna in columnas)
                    lineas.AddCell(new PdfPCell(new Phrase(columna.Titulo, negrita)) { BackgroundColor = BaseColor.LightGray });
                // Cells fill left to right and wrap by count, so a row array with more or fewer
                // than columnas.Length entries would shift every later cell into the wrong column.
                foreach (var fila in filas)
                    foreach (var celda in fila)
                        lineas.AddCell(new Phrase(celda ?? "", normal));
                document.Add(lineas);

                // Close writes out the end of the PDF; the file is complete only after this and
                // before the stream is disposed.
                document.Close();
            }

            // This runs after the using block has released the file. Explorer then opens the path
            // with whatever program is associated with .pdf.
            Process.Start("explorer.exe", file);
        }
    }
}
