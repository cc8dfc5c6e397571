/*
 * Holds a diagnosis text and a repair detail text.
 */
namespace ElroVan.Models
{
    internal class CotizacionDiagnosticos
    {
        public string? Diagnostico { get; set; }
        public string? DetalleReparacion { get; set;}
    }
}
