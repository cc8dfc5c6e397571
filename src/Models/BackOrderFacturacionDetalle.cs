/*
 * Holds one order line tied by an int key to a BackOrderFacturacion, with creation, order,
 * invoicing and modification dates, an invoice number and the users who created, changed or
 * deleted it.
 */
using System;

namespace ElroVan.Models
{
    internal class BackOrderFacturacionDetalle
    {
        public int Orden { get; set; }
        public int Linea { get; set; }
        public int BackOrderFacturacion { get; set; }
        public string? Cliente { get; set; }
        public DateTime? FechaCreacion { get; set; }
        public DateTime? FechaFacturacion { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public DateTime? FechaOrden { get; set; }
        /// <summary>
        /// Eliminado, Facturado and Modificado are independent booleans; nothing here keeps them
        /// consistent with the matching dates or user fields.
        /// </summary>
        public bool Eliminado { get; set; }
        public bool Facturado { get; set; }
        public string? Factura { get; set; }
        public string? ModificadoPor { get; set; }
        public string? CreadoPor { get; set; }
        public string? EliminadoPor { get; set; }
        public bool Modificado { get; set; }
    }
}
