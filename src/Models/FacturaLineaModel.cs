/*
 * Holds one invoice line and derives its line total and tax from the quantity and the unit price.
 */
namespace ElroVan.Models
{
    internal class FacturaLineaModel
    {
        public string? Articulo { get; set; }
        public string? CodigoFabricante { get; set; }
        public string? Descripcion { get; set; }
        public string? Bodega { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal Cantidad { get; set; }
        public string? CentroCosto { get; set; }
        public string? CuentaContable { get; set; }
        /// <summary>
        /// Recomputed on every read: Cantidad 2 and PrecioUnitario 50 give 100, so Iva below gives
        /// 13; decimal arithmetic keeps both results exact without rounding.
        /// </summary>
        public decimal TotalLinea
        {
            get
            {
                return Cantidad * PrecioUnitario;
            }
        }
        public decimal Iva
        {
            get
            {
                return TotalLinea * 0.13m;
            }
        }

        /// <summary>
        /// Linea is a plain int set from outside and is not tied to the position in any list.
        /// </summary>
        public int Linea { get; set; }
    }
}
