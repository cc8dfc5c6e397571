/*
 * Internal record that pairs a responsible party's id, name and description with a warranty id.
 */
namespace ElroVan.Models
{
    class ResponsableGarantiaJalnelia
    {
        public int IdResponsable { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public int IdGarantia { get; set; }
    }
}
