/*
 * Groups two enums of creation origins; CreacionFacturas starts at 1, so its default value 0 names
 * no member.
 */
namespace ElroVan.Models
{
    public class Constantes
    {
        public enum CreacionCotizacion
        {
            Manual = 0,
            OrdenServicio = 1,
            Requisicion = 2, 
        }

        public enum CreacionFacturas
        {
            OrdenServicio = 1, 
            Excel = 2,
            Cotizacion = 3
        }
    }
}
