using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class VehiculoService
    {
        public static Task<IEnumerable<VehiculoModel>> GetVehiculos()
        {
            throw new NotImplementedException("#9");
        }

        public static Task<VehiculoModel> Insert(VehiculoModel model)
        {
            throw new NotImplementedException("#9");
        }

        public static Task<int> Update(VehiculoModel model)
        {
            throw new NotImplementedException("#9");
        }

        public static Task<int> Delete(VehiculoModel model)
        {
            throw new NotImplementedException("#9");
        }
    }
}
