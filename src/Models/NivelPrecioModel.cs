/*
 * Holds a price level with an int identifier and its denomination.
 */
namespace ElroVan.Models
{
    public class NivelPrecioModel
    {
        public int Identificador { get; set; }
        public string? Denominacion { get; set; }
    }
}
