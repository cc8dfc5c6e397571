/*
 * Holds one applied consumption for an int order: application date, int quantity, application
 * number, state, user, technician and set code.
 */
using System;

namespace ElroVan.Models
{
    public class ConsumosModel
    {
        public string? ConsumoId { get; set; }
        public int Orden { get; set; }
        public DateTime FchAplicacion { get; set; }
        public int Cantidad { get; set; }
        public string? NumeroAplicacion { get; set; }
        public string? Estado { get; set; }
        public string? UsuarioAplicacion { get; set; }
        public string? Tecnico { get; set; }
        public string? Conjunto { get; set; }
    }
}
