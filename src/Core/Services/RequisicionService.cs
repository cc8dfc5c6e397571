using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class RequisicionService
    {
        public static Task<IEnumerable<RequisicionJalneliaModel>> GetRequisiciones(int orden, string opcion)
        {
            throw new NotImplementedException("#6");
        }

        public static Task<RequisicionExcelModel> GetExcelFormatRequisicion(int orden, string opcion)
        {
            throw new NotImplementedException("#6");
        }
    }
}
