/*
 * Holds an article with its description, two decimal costs and a manufacturer code, all set from
 * outside.
 */
namespace ElroVan.Models
{
    public class ArticuloJalneliaModel
    {
        public string? Articulo { get; set; }
        public string? Descripcion { get; set; }
        public decimal Costo { get; set; }
        public decimal CostoFabricante { get; set; }
        public string? CodigoFabricante { get; set; }
    }
}
