/*
 * Holds a month's number and name, both kept as strings.
 */
using System.Windows.Media.Animation;

namespace ElroVan.Models
{
    public class MesModel
    {
        public string? MesNumero { get; set; }
        public string? MesNombre { get; set; }
    }
}
