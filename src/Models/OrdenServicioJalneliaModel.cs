/*
 * Holds one service-order record: device identifiers, customer and contact data, location,
 * technician, fault and repair text, dates, budget and costs, as plain settable properties with no
 * logic.
 */
using System;

namespace ElroVan.Models
{
    public class OrdenServicioJalneliaModel
    {
        /// <summary>
        /// OrdenServicio is the numeric order key, while OrdenManual holds a separate string.
        /// </summary>
        public int OrdenServicio { get; set; }
        public string? Cliente { get; set; }
        public string? Estado { get; set; }
        public string? Agencia { get; set; }
        public string? Razon { get; set; }
        public string? ImeiPri { get; set; }
        public string? ImeiSec { get; set; }
        public string? NumeroSerie { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public string? Garantia { get; set; }
        public string? TipoIngreso { get; set; }
        /// <summary>
        /// Fecha is required and reads as DateTime.MinValue when never set, whereas FechaCompra and
        /// FechaReparacion may be null.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string? Departamento { get; set; }
        public string? Municipio { get; set; }
        public string? Direccion { get; set; }
        public string? Tecnico { get; set; }
        /// <summary>
        /// MaxHoursConsumo and NumeroRequisiciones are plain counts set from outside; nothing here
        /// computes them.
        /// </summary>
        public int MaxHoursConsumo { get; set; }
        public int NumeroRequisiciones { get; set; }
        public int IdCliente { get; set; }
        public string? OrdenManual { get; set; }
        public string? ClienteComercial { get; set; }
        public string? TipoDocumento { get; set; } 
        public string? Documento { get; set; }
        public string? NumeroContacto { get; set; }
        public string? CorreoElectronico { get; set; }
        public string? NombreOperador { get; set; }
        public string? Color { get; set; }
        public string? Gama { get; set; }
        public string? EstadoPresupuesto { get; set; }
        public string? DetalleLlamada { get; set; }
        public string? FallaCliente { get; set; }
        public string? Falla { get; set; }
        public string? Diagnostico { get; set; }
        public string? DetalleReparacion { get; set; }
        public string? Accesorios { get; set; }
        public string? EstadoFisico { get; set; }
        public DateTime? FechaCompra { get; set; }
        public DateTime? FechaReparacion { get; set; }
        /// <summary>
        /// Presupuesto is nullable, so having no budget differs from a budget of zero, while
        /// CostoManoObra and CostoRepuesto default to zero.
        /// </summary>
        public decimal? Presupuesto { get; set; }
        public string? Factura { get; set; }
        public int IdRazon { get; set; }
        public decimal CostoManoObra { get; set; }
        public decimal CostoRepuesto { get; set; }
        public string? ResponsableGarantia { get; set; }
    }
}
