/*
 * Holds an invoice header with its stored totals, flags and text fields, plus an optional list of
 * FacturaLineaModel lines.
 */
using System;
using System.Collections.Generic;

namespace ElroVan.Models
{
    internal class FacturaModel
    {
        public string? Factura { get; set; }
        public string? Cliente { get; set; }
        public string? CondicionPago { get; set; }
        public string? Consecutivo { get; set; }
        public DateTime Fecha { get; set; }
        /// <summary>
        /// TotalFactura, SubTotal, Iva and TotalItems are set from outside and are not summed from
        /// Lineas here.
        /// </summary>
        public decimal TotalFactura { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Iva { get; set; }
        public int TotalItems { get; set; }

        public string? Usuario { get; set; }

        public string? SubTipo { get; set; }

        public bool GenerarCxC { get; set; }

        /// <summary>
        /// The service orders, quotation numbers and sellers are each held as one string, not as a
        /// list.
        /// </summary>
        public string? OrdenesServicios { get; set; }
        public string? CotizacionNumeros { get; set; }
        public string? Vendedores { get; set; }
        public string? Gestor { get; set; }

        /// <summary>
        /// Lineas may be null, so callers must check it before they enumerate.
        /// </summary>
        public List<FacturaLineaModel>? Lineas { get; set; }
    }
}
