/*
 * Holds a price list with an id, a name, a decimal percentage, an Eliminado flag, an optional date
 * and a default flag.
 */
using System;

namespace ElroVan.Models
{
    public class ListaPrecioJalnelia
    {
        public string? Id { get; set; }
        public string? Nombre { get; set; }
        public decimal Porcentaje { get; set; }
        public bool Eliminado { get; set; }
        public DateTime? Fecha { get; set; }
        public bool Defecto { get; set; }
    }
}
