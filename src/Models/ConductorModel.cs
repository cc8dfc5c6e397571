/*
 * Holds a driver's id, name, phone, identity document and active flag; ConductorId starts as
 * Guid.Empty, the same as its default.
 */
using System;

namespace ElroVan.Models
{
    internal class ConductorModel
    {
        public Guid ConductorId { get; set; } = Guid.Empty;
        public string? Nombre { get; set; }
        public string? Telefono { get; set; }
        public string? DocumentoIdentidad { get; set; }
        public bool Activo { get; set; }
    }
}
