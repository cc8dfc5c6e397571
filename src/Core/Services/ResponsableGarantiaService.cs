using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class ResponsableGarantiaService
    {
        public static Task<IEnumerable<ResponsableGarantiaJalnelia>> GetAllResponsablesGarantias()
        {
            throw new NotImplementedException("#7");
        }
    }
}
