/*
 * Holds an int id, a code and a name; Descripcion joins code and name, so "01" with a null name
 * gives "01, ".
 */
namespace ElroVan.Models
{
    internal class BodegaJalneliaModel
    {
        public int IdBodega { get; set; }
        public string? Codigo { get; set; }
        public string? Nombre { get; set; }
        public string Descripcion
        {
            get
            {
                return Codigo + ", " + Nombre;
            }
        }
    }
}
