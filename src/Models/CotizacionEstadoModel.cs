/*
 * Holds a state with id, code and name, plus completed and default flags.
 */
namespace ElroVan.Models
{
    internal class CotizacionEstadoModel
    {
        public string? EstadoId { get; set; }
        public string? Codigo { get; set; }
        public string? Nombre { get; set; }
        public bool Completado { get; set; }
        public bool Defecto { get; set; }
    }
}
