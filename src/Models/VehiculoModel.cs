using System;

namespace ElroVan.Models
{
    internal class VehiculoModel
    {
        /// <summary>
        /// Guid.Empty marks a vehicle that has not been stored yet.
        /// </summary>
        public Guid VehiculoId { get; set; } = Guid.Empty;
        public string? Placa { get; set; }
        public string? Marca { get; set; }
        public string? Tipo { get; set; }
        public bool Activo { get; set; }
    }
}
