/*
 * Holds a channel entry with a nullable int id, a description, a date and an active flag.
 */
using System;

namespace ElroVan.Models
{
    internal class CanalVentaModel
    {
        public int? Id { get; set; }
        public string? Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        public bool Activo { get; set; }
    }
}
