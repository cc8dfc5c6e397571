/*
 * Holds a set code and its name, both nullable strings.
 */
namespace ElroVan.Models
{
    public class ConjuntoModel
    {
        public string? Conjunto { get; set; }
        public string? Nombre { get; set; }
    }
}
