using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class RutaDetalleService
    {
        public static Task<IEnumerable<OrdenServicioJalneliaModel>> GetOrdenServicios(Guid rutaId)
        {
            throw new NotImplementedException("#9");
        }
    }
}
