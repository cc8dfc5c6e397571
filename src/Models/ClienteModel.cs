/*
 * Holds a customer with an int id plus a name, phone, document and email, each a nullable string.
 */
namespace ElroVan.Models
{
    internal class ClienteModel
    {
        public int IdCliente { get; set; }
        public string? Nombre { get; set; }
        public string? Telefono { get; set; }
        public string? Documento { get; set; }
        public string? CorreoElectronico { get; set; }
    }
}
