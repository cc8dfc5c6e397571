/*
 * Holds an article code, a warehouse code and the decimal quantity available there.
 */
namespace ElroVan.Models
{
    public class ArticuloExistenciaJalneliaModel
    {
        public string? Articulo { get; set; }
        public string? Bodega { get; set; }
        public decimal Disponible { get; set; }
    }
}
