/*
 * Pairs one service order with the requisition lines that belong to it. Both are created when the
 * container is constructed, so a new instance already has a non-null order and an empty list that
 * lines can be added to.
 */
using System;
using System.Collections.Generic;

namespace ElroVan.Models
{
    public class RequisicionExcelModel
    {
        public OrdenServicioJalneliaModel OrdenServicio { get; set; } = new OrdenServicioJalneliaModel();
        public List<RequisicionJalneliaModel> Requisiciones { get; set; } = new List<RequisicionJalneliaModel>();
    }

    public class RequisicionJalneliaModel
    {
        /// <summary>
        /// Fecha is not nullable, so a line whose date was never set carries DateTime.MinValue.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string Codigo { get; set; }
        public string CodigoFabricante { get; set; }
        public int Cantidad { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }

        public string Estado { get; set; }

        public string Razon { get; set; }
        public decimal Precio { get; set; }
        public string Imei { get; set; }
        public string Bodega { get; set; }
        public string Descripcion { get; set; }
        public string Conjunto { get; set; }
        public string Garantia { get; set; }
        /// <summary>
        /// IdEstado is stored separately from the Estado text, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public int IdEstado { get; set; }
        public int IdRequisicion { get; set; }
        public int IdBodega { get; set; }
        public string ObservacionesProcesamiento { get; set; }
    }
}
