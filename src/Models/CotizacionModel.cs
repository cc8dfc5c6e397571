/*
 * Holds a quotation header: identifiers, customer and contact, dates, stored totals, price list,
 * state, diagnosis and repair text, labour cost, sales channel and seller details.
 */
using System;
using System.Net.NetworkInformation;

namespace ElroVan.Models
{
    public class CotizacionModel
    {
        public string? CotizacionId { get; set; }
        public int Numero { get; set; }
        public string? Cliente { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaVence { get; set; }
        /// <summary>
        /// Subtotal, Iva and Total are stored values; nothing here computes them from lines or
        /// checks them against each other.
        /// </summary>
        public decimal Subtotal { get; set; }
        public decimal Iva { get; set; }
        public decimal Total { get; set; }
        public string? LocacionId { get; set; }
        public string? Orden { get; set; }
        public string? Telefono { get; set; }

        public string? ListaPrecio { get; set; }

        public string? Estado { get; set; }

        public string? CotizacionEstadoDescripcion { get; set; }

        /// <summary>
        /// Built on each read, so Orden "15", Numero 3 and Cliente "C1" give "ORDEN: 15, NUMERO: 3,
        /// CLIENTE: C1", and a null Orden or Cliente leaves its slot empty.
        /// </summary>
        public string? CotizacionDescripcion
        {
            get
            {
              return $"ORDEN: {Orden}, NUMERO: {Numero}, CLIENTE: {Cliente}";
            }
        }

        public string? DetalleReparacion { get; set; }
        public string? Diagnostico { get; set; }
        public string? UsuarioCreacion { get; set; }
        public string? Email { get; set; }
        /// <summary>
        /// IdCliente is an int key, while Cliente and ClienteSoftland are separate strings that are
        /// not kept in step with it.
        /// </summary>
        public int IdCliente { get; set; }
        public string? ClienteSoftland { get; set; }
        public decimal CostoMO { get; set; }
        /// <summary>
        /// CotiCostoMO is a nullable Guid, so having no selection is distinct from Guid.Empty.
        /// </summary>
        public Guid? CotiCostoMO { get; set; }
        public int? CanalVenta { get; set; }
        public string? DescripcionCanalVenta { get; set; }

        public int? Vendedor { get; set; }
        public string? NombreVendedor { get; set; }
        public string? TelefonoVendedor { get; set; }
        public string? EmailVendedor { get; set; }
        public bool DesglozarIva { get; set; }
    }
}
