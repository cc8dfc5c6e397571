/*
 * Holds an article with its description, two decimal costs, consumption account and cost center,
 * manufacturer code and type; nothing here derives one value from another.
 */
namespace ElroVan.Models
{
    internal class ArticuloSoftlandModel
    {
        public string? Articulo { get; set; }
        public string? Descripcion { get; set; }
        public decimal CostoFiscal { get; set; }
        public decimal CostoComparativo { get; set; }
        public string? CuentaConsumos { get; set; }
        public string? CentroCostoConsumos { get; set; }
        public string? CodFabricante { get; set; }
        public string? Tipo { get; set; }
    }
}
