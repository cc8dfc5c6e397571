/*
 * Holds an article with a Guid id and a description; DescripcionExt joins the two, so "A" and "B"
 * give "A - B".
 */
using System;

namespace ElroVan.Models
{
    internal class CotiCostosMOModel
    {
        public Guid Id { get; set; }
        public string? Articulo { get; set; }
        public string? Descripcion { get; set; }
        public string DescripcionExt
        {
            get { return Articulo + " - " + Descripcion; }
        }
    }
}
