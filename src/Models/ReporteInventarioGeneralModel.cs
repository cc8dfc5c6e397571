/*
 * Holds one row of a general inventory report, with stock, counts, adjustment, comment, cost and
 * warehouse for an article.
 */
namespace ElroVan.Models
{
    internal class ReporteInventarioGeneralModel
    {
        public string? Articulo { get; set; }
        public string? CodigoFabrica { get; set; }
        public string? Descripcion { get; set; }
        /// <summary>
        /// Only CantidadDisponible and Costo are decimal; all the count columns are int.
        /// </summary>
        public decimal CantidadDisponible { get; set; }
        public int ExistenciaGSPN { get; set; }
        public string? Marca { get; set; }
        public string? Ubicacion { get; set; }
        public int Fisico { get; set; }
        public int Averia {  get; set; }
        public int AsignadoTecnico { get; set; }
        public int Factura { get; set; }
        public int Ods {  get; set; }
        /// <summary>
        /// SumaTotal, the two Diferencia fields and InventarioAjustado are stored as given; nothing
        /// here derives them from the other counts.
        /// </summary>
        public int SumaTotal { get; set; }
        public int DiferenciaExactus { get; set; }
        public int DiferenciaGSPN { get; set; }
        public int AjusteConsumo { get; set; }
        public string? NumeroDocumento { get; set; }
        public int InventarioAjustado { get; set; }
        public string? Comentario { get; set; }
        public decimal Costo {  get; set; }
        public string? Bodega { get; set; }
    }
}
