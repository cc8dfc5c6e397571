/*
 * Holds a warranty with an int id, a code and a description.
 */
namespace ElroVan.Models
{
    internal class GarantiaModel
    {
        public int IdGarantia {  get; set; }
        public string? Garantia { get; set; }
        public string? Descripcion { get; set; }
    }
}
