/*
 * Holds one row of an applied-consumption report; FechaAplicacion and Cantidad are nullable, so a
 * missing date or quantity stays null instead of becoming zero.
 */
using System;

namespace ElroVan.Models
{
    internal class ReporteConsumoAplicadoModel
    {
        public int Orden { get; set; }
        public DateTime? FechaAplicacion { get; set; }
        public string? ConsumoSoftland { get; set; }
        public int? Cantidad { get; set; }
        public string? Articulo { get; set; }
        public string? CodigoFabricante { get; set; }
        public string? Descripcion { get; set; }
        public string? Usuario { get; set; }
        public string? Tecnico { get; set; }
        public string? Marca { get; set; }
        public decimal Costo { get; set; }
    }
}
