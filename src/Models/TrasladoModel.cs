/*
 * Public record of one transfer's details, made of plain properties with no logic.
 */
using System;

namespace ElroVan.Models
{
    public class TrasladoModel
    {
        /// <summary>
        /// TrasladoId is a string, while Orden is an int.
        /// </summary>
        public string TrasladoId { get; set; }
        public int Orden { get; set; }
        /// <summary>
        /// FechaAplicacion is not nullable, so it reads as DateTime.MinValue until it is set.
        /// </summary>
        public DateTime FechaAplicacion { get; set; }
        public int Cantidad { get; set; }
        public string NumeroAplicacion { get; set; }
        public string Estado { get; set; }
        public string UsuarioAplicacion { get; set; }
        public string Tecnico { get; set; }
        public string Conjunto { get; set; }
        public string BodegaDestino { get; set; }
    }
}
