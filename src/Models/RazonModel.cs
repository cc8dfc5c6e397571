/*
 * Holds a reason with its int id, its text and the int id of a state.
 */
namespace ElroVan.Models
{
    internal class RazonModel
    {
        public int IdRazon { get; set; }
        public string? Razon { get; set; }
        public int IdEstado { get; set; }
    }
}
