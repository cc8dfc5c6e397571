/*
 * Holds a customer code with its name, taxpayer value, payment condition and document subtype, all
 * nullable strings.
 */
namespace ElroVan.Models
{
    internal class ClienteSoftlandModel
    {
        public string? Cliente { get; set; }
        public string? Nombre { get; set; }
        public string? Contribuyente { get; set; }
        public string? CondicionPago { get; set; }
        public string? SubTipoDoc { get; set; }
    }
}
