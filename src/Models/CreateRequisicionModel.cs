/*
 * Bundles the inputs for one requisition: warehouse, article, int quantity, order, warranty and
 * state, with each object reference nullable.
 */
namespace ElroVan.Models
{
    internal class CreateRequisicionModel
    {
        public BodegaJalneliaModel? Bodega { get; set; }
        public ArticuloSoftlandModel? Articulo { get; set; }
        public int Cantidad { get; set; }
        public string? OrdenServicio { get; set; }
        public GarantiaModel? Garantia { get; set; }
        public EstadoModel? Estado { get; set; }
    }
}
