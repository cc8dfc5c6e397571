/*
 * Holds a brand with its int id and its name.
 */
namespace ElroVan.Models
{
    internal class MarcaModel
    {
        public int IdMarca { get; set; }
        public string? Marca { get; set; }
    }
}
