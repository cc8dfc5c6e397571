/*
 * Holds a header with an int id, a start and end date, a creation date, an optional modification
 * date and a user.
 */
using System;

namespace ElroVan.Models
{
    public class BackOrderFacturacion
    {
        public int Id { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public string? Usuario { get; set; }
    }
}
