using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class UsuarioService
    {
        public static UsuarioJalneliaModel? GetUsuario(string username)
        {
            throw new NotImplementedException("#4");
        }

        public static Task<IEnumerable<UsuarioJalneliaModel>> GetUsuarios()
        {
            throw new NotImplementedException("#4");
        }
    }
}
