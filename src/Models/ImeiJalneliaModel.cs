/*
 * Holds a device record with an int id, the IMEI string, brand, model, technician and warranty,
 * plus int state and reason ids.
 */
namespace ElroVan.Models
{
    public class ImeiJalneliaModel
    {
        public int IdImei { get; set; }
        public string? Imei { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public string? Tecnico { get; set; }
        public string? Garantia { get; set; }
        public int IdEstado { get; set; }
        public int IdRazon { get; set; }
    }
}
