/*
 * Holds a price for an article at one level, with its description, an int version and a
 * manufacturer code.
 */
using System;

namespace ElroVan.Models
{
    public class ListaPrecioModel
    {
        public string? Nivel {  get; set; }
        public decimal Precio { get; set; }
        public string? Articulo { get; set; }
        public string? Descripcion { get; set; }
        public int Version { get; set; }
        public string? CodFabricante { get; set; }
    }
}
