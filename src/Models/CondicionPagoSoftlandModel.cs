/*
 * Holds a payment condition code, its description and its net days as an int.
 */
namespace ElroVan.Models
{
    internal class CondicionPagoSoftlandModel
    {
        public string? CondicionPago { get; set; }
        public string? Descripcion { get; set; }
        public int DiasNeto { get; set; }
    }
}
