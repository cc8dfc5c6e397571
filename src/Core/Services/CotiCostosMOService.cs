using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class CotiCostosMOService
    {
        public static Task<IEnumerable<CotiCostosMOModel>> GetAll()
        {
            throw new NotImplementedException("#4");
        }

        public static Task<bool> Insert(IEnumerable<ArticuloSoftlandModel> articulos)
        {
            throw new NotImplementedException("#4");
        }

        public static int Delete(string articulo)
        {
            throw new NotImplementedException("#4");
        }
    }
}
