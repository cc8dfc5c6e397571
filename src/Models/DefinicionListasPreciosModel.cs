/*
 * Holds a price list definition with an id, a level, an int priority and a decimal offline
 * percentage.
 */
namespace ElroVan.Models
{
    internal class DefinicionListasPreciosModel
    {
        public string? DefinicionListaPrecioId { get; set; }
        public string? Nivel { get; set; }
        public int Prioridad { get; set; }
        public decimal PorcentajeOffline { get; set; }
    }
}
