using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class ReporteService
    {
        public static Task<IEnumerable<ReporteSabanaModel>> GetReporteSabana(DateTime? inicio, DateTime final, IEnumerable<ResponsableGarantiaJalnelia> responsables, IEnumerable<MarcaModel> marcas, IEnumerable<EstadoModel> estados, IEnumerable<RazonModel> razones, bool cambioFecha)
        {
            throw new NotImplementedException("#7");
        }

        public static Task<IEnumerable<ReporteRotacionInventarioExistenteModel>?> GetRotacionInventarioExistente(int maximaAltaRotacion, int minimaAltaRotacion, int maximaMediaRotacion, int minimaMediaRotacion, string bodegas)
        {
            throw new NotImplementedException("#7");
        }

        public static Task<IEnumerable<ReporteInventarioGeneralModel>> GetInventarioGeneral(string bodegas)
        {
            throw new NotImplementedException("#7");
        }
    }
}
