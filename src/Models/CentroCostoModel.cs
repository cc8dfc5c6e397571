/*
 * Holds a cost center code, its description and a string AceptaDatos value.
 */
namespace ElroVan.Models
{
    public class CentroCostoModel
    {
        public string? CentroCosto { get; set; }
        public string? Descripcion { get; set; }
        public string? AceptaDatos { get; set; }
    }
}
