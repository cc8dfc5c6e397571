using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class PdfService
    {
        public static void GenerarDocumentoConsumo(ConsumosModel consumo, RequisicionExcelModel requisicion)
        {
            throw new NotImplementedException("#6");
        }

        public static void GenerarDocumentoTraslado(TrasladoModel traslado, RequisicionExcelModel requisicion)
        {
            throw new NotImplementedException("#6");
        }

        public static void ExportarConsumosAplicados(DateTime? inicio, DateTime? final, IEnumerable<ReporteConsumoAplicadoModel> data, string usuario)
        {
            throw new NotImplementedException("#7");
        }
    }
}
