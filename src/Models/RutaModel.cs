/*
 * Holds one route's driver, vehicle and notes. Fecha takes the local time at construction, while
 * RutaId stays Guid.Empty until it is assigned.
 */
using System;

namespace ElroVan.Models
{
    class RutaModel
    {
        public Guid RutaId { get; set; }
        public DateTime Fecha { get; set; } = DateTime.Now;
        public ConductorModel Conductor { get; set; }
        public VehiculoModel Vehiculo { get; set; }
        public string Observaciones { get; set; }
    }
}
