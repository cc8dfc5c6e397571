/*
 * Holds a code and a name; NombreCompleto joins them with ", ", and a null part becomes empty.
 */
namespace ElroVan.Models
{
    internal class BodegaSoftlandModel
    {
        public string? Codigo { get; set; }
        public string? Nombre { get; set; }

        public string NombreCompleto { 
            get
            {
                return Codigo + ", " + Nombre;
            } 
        }
    }
}
