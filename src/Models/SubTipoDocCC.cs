/*
 * Internal record of three text fields: type, subtype and description. No validation is applied to
 * any of them.
 */
namespace ElroVan.Models
{
    class SubTipoDocCC
    {
        public string Tipo {  get; set; }
        public string SubTipo { get; set; }
        public string Descripcion { get; set; }
    }
}
