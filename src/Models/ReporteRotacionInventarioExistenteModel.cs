/*
 * Holds one row of an inventory rotation report and prints itself as JSON.
 */
using System;
using System.Text.Json;

namespace ElroVan.Models
{
    internal class ReporteRotacionInventarioExistenteModel
    {
        public string? Articulo { get; set; }
        public string? Fabricante {  get; set; }
        public string? Descripcion { get; set; }
        public decimal CantidadDisponible { get; set; }
        public decimal CostoPromedioLocal { get; set; }
        /// <summary>
        /// CostoTotal is stored, not computed from CantidadDisponible and CostoPromedioLocal.
        /// </summary>
        public decimal CostoTotal { get; set; }
        public string? Bodega { get; set; }
        public DateTime UltimaFechaCompra {  get; set; }
        public DateTime UltimaFechaMovimiento { get; set; }
        public string? UltimaTransaccionInventario { get; set; }
        public int MesesUltimoMovimiento { get; set; }
        public string? CategoriaRotacion { get; set; }
        public string? Tipo { get; set; }
        public string? Marca { get; set; }

        /// <summary>
        /// Uses the default System.Text.Json options, so each public property appears under its
        /// declared name and dates come out in ISO 8601 form.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }
}
