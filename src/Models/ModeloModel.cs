/*
 * Holds a model with an int id, a name and a description.
 */
namespace ElroVan.Models
{
    internal class ModeloModel
    {
        public int IdModelo { get; set; }
        public string? Modelo { get; set; }
        public string? Descripcion { get; set; }
    }
}
