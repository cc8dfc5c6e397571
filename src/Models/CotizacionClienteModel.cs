/*
 * Holds a customer name, contact phone and email, all nullable strings.
 */
namespace ElroVan.Models
{
    internal class CotizacionClienteModel
    {
        public string? NombreCliente { get; set; }
        public string? TelefonoContacto { get; set; }
        public string? CorreoElectronico { get; set; }
    }
}
