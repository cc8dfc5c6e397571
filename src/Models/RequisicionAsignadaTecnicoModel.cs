using System;

namespace ElroVan.Models
{
    /// <summary>
    /// Spare part of a service order assigned to a technician.
    /// </summary>
    public class RequisicionAsignadaTecnicoModel
    {
        public DateTime? Fecha { get; set; }
        public int OrdenServicio { get; set; }
        public string? Articulo { get; set; }
        public string? CodigoFabricante { get; set; }
        public string? Descripcion { get; set; }
        public int Cantidad { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public string? Estado { get; set; }
        public string? Tecnico { get; set; }
    }
}
