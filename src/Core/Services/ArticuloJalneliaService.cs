using System.Data;
using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class ArticuloJalneliaService
    {
        public static Task<IEnumerable<ArticuloJalneliaModel>> GetArticulos()
        {
            throw new NotImplementedException("#5");
        }

        public static Task<int> DeleteAll()
        {
            throw new NotImplementedException("#5");
        }

        public static Task<long> BulkCopyData(DataTable table)
        {
            throw new NotImplementedException("#5");
        }
    }
}
