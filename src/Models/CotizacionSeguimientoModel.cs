/*
 * Holds one follow-up note for a quotation, with the user and the date.
 */
using System;

namespace ElroVan.Models
{
    internal class CotizacionSeguimientoModel
    {
        public string? SeguimientoId { get; set; }
        public string? Notas { get; set; }
        public string? CotizacionId { get; set; }
        public string? Usuario { get; set; }
        public DateTime Fecha { get; set; }
    }
}
