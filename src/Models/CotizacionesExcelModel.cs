/*
 * Holds one flat row that joins quotation header fields with one line's article, codes, quantity,
 * prices and purchase place.
 */
using System;

namespace ElroVan.Models
{
    internal class CotizacionesExcelModel
    {
        public string? CotizacionId { get; set; }
        public DateTime? Fecha { get; set; }
        public string? Orden { get; set; }
        public string? Cliente { get; set; }
        public string? ListaPrecio { get; set; }
        public string? Articulo { get; set; }
        public string? CodigoFabricante { get; set; }
        public string? Descripcion { get; set; }
        /// <summary>
        /// Unlike CotizacionLineaModel, Subtotal and PrecioVenta are stored here, so nothing
        /// recomputes them when Precio, Porcentaje or Cantidad change.
        /// </summary>
        public int Cantidad { get; set; }
        public decimal Precio { get; set; }
        public decimal Porcentaje { get; set; }
        public decimal Subtotal { get; set; }
        public decimal PrecioVenta { get; set; }
        public string? LugarCompra { get; set; }
    }
}
