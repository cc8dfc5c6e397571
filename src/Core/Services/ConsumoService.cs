using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class ConsumoService
    {
        public static Task<IEnumerable<ConsumosModel>> GetConsumos()
        {
            throw new NotImplementedException("#6");
        }

        public static Task<IEnumerable<RequisicionJalneliaModel>> GetConsumoDetalle(string consumoId)
        {
            throw new NotImplementedException("#6");
        }

        public static int Delete(int orden, string? conjunto)
        {
            throw new NotImplementedException("#6");
        }
    }
}
