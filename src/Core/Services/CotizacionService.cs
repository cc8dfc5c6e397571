using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class CotizacionService
    {
        public static IEnumerable<CotizacionModel> GetCotizaciones()
        {
            throw new NotImplementedException("#8");
        }

        public static CotizacionDiagnosticos? GetDiagnosticos(int orden)
        {
            throw new NotImplementedException("#8");
        }
    }
}
