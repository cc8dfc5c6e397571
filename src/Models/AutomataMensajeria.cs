/*
 * Holds one queued message tied to an int order id and an int IMEI id, with template code and
 * type, recipient name and email, send state and retry data.
 */
using System;

namespace ElroVan.Models
{
    internal class AutomataMensajeria
    {
        public int Id { get; set; }
        public int OrdenId { get; set; }
        public int ImeiId { get; set; }
        public DateTime Fecha { get; set; }
        /// <summary>
        /// FechaEnvio and FechaError are nullable and Intentos is a plain counter; nothing here
        /// updates them when Enviado changes.
        /// </summary>
        public DateTime? FechaEnvio { get; set; }
        public string? PlantillaCodigo { get; set; }
        public string? PlantillaTipo { get; set; }
        public string? NombreCliente { get; set;}
        public string? Email { get; set; }
        public bool Enviado { get; set; }
        public DateTime? FechaError { get; set; }
        public int Intentos { get; set; }
        public string? Response { get; set; }
    }
}
