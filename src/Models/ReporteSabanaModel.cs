/*
 * Holds one row of a flat report as plain auto-properties with no behaviour. The class is
 * internal, so only code in the same assembly can build or read it.
 */
using System;

namespace ElroVan.Models
{
    class ReporteSabanaModel
    {
        public int IdOrden { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string Imei { get; set; }
        public string NombreOperador { get; set; }
        /// <summary>
        /// Imei and Imei2 are independent strings. Nothing here requires the second one to be
        /// filled or to differ from the first.
        /// </summary>
        public string Imei2 { get; set; }
        public string Color { get; set; }
        public string NumeroSerie { get; set; }
        public string FallaCliente { get; set; }
        public string Accesorio { get; set; }
        public string EstadoFisico { get; set; }
        public string Estado { get; set; }
        public string Razon { get; set; }
        public string Tecnico { get; set; }
        public string Falla { get; set; }
        /// <summary>
        /// The decimal amounts here and below default to 0 when they are not set, so an unset
        /// amount looks the same as a real zero.
        /// </summary>
        public decimal Presupuesto { get; set; }
        public decimal Costo { get; set; }
        public decimal CostoRepuesto { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Dates in this model are nullable, so a missing date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Fecha { get; set; }
        public string Garantia { get; set; }
        public string ResponsableGarantia { get; set; }
        public string Gama { get; set; }
        /// <summary>
        /// Nivel is the one nullable number apart from the dates, so an unset level is null rather
        /// than 0.
        /// </summary>
        public int? Nivel { get; set; }
        public decimal CobroGarantia { get; set; }
        public string Diagnostico { get; set; }
        public DateTime? FechaCompra { get; set; }
        public string DetalleReparacion { get; set; }
        public string Factura { get; set; }
        public string EstadoPresupuesto { get; set; }
        public string DetalleLlamada { get; set; }
        public string Cliente { get; set; }
        public string ClientePadre { get; set; }
        public string NumeroContacto { get; set; }
        public string CorreoElectronico { get; set; }
        public string Direccion { get; set; }
        public string TipoDocumento { get; set; }
        public string Documento { get; set; }
        public string OrdenManual { get; set; }
        public string OrdenCrm { get; set; }
        public string OrdenCompraCrm { get; set; }
        public DateTime? FechaReparacion { get; set; }
        public DateTime? FechaEntregaImei { get; set; }
        public string EstadoEntrega { get; set; }
        public string NumeroFactura { get; set; }
        public decimal ValorFacturado { get; set; }
        /// <summary>
        /// Dias is a plain int that defaults to 0. It is not computed from any of the dates in this
        /// model.
        /// </summary>
        public int Dias {  get; set; }
        public string Tipo { get; set; }
        public DateTime? FechaProgramada { get; set; }
        public string RecibidoPor { get; set; }
        public string Pais { get; set; }
        public string Departamento { get; set; }
        public string Municipio { get; set; }
        public string AgenciaEnvia { get; set; }
        public string NombreCourier { get; set; }
        public string TipoIngreso { get; set; }
        public DateTime? FechaProximaVisita { get; set; }
        public string CanalVenta { get; set; }
    }
}
