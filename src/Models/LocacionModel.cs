/*
 * Holds a location id, its name and its address.
 */
namespace ElroVan.Models
{
    internal class LocacionModel
    {
        public string? LocacionId { get; set; }
        public string? Nombre { get; set; }
        public string? Direccion { get; set; }
    }
}
