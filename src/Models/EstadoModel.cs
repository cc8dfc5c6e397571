/*
 * Holds a state with an int id and its name.
 */
namespace ElroVan.Models
{
    internal class EstadoModel
    {
        public int IdEstado { get; set; }
        public string? Estado {  get; set; }
    }
}
