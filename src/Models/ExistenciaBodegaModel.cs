/*
 * Holds an article code and the decimal quantity available for it.
 */
namespace ElroVan.Models
{
    internal class ExistenciaBodegaModel
    {
        public string? Articulo { get; set; }
        public decimal CantidadDisponible { get; set; }
    }
}
