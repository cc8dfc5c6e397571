/*
 * Holds the current authenticated user in a shared instance that is created on first use, so every
 * caller going through Instance reads and writes the same session.
 */
using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class AplicacionUserService
    {
        private static AplicacionUserService _Instance;
        private UsuarioJalneliaModel _Usuario;


        public AplicacionUserService()
        {

        }

        public static AplicacionUserService Instance
        {
            get
            {
                // The shared instance is built on the first read. The public constructor can still
                // create separate instances, and those do not see this user.
                _Instance ??= new();
                return _Instance;
            }
        }

        public UsuarioJalneliaModel? GetAuthenticatedUser()
        {
            return _Usuario;
        }

        /// <summary>
        /// Passing null clears the session, which GetAuthenticatedUser then reports as null.
        /// </summary>
        public void SetAuthenticatedUser(UsuarioJalneliaModel? usuario)
        {
            _Usuario = usuario;
        }
    }
}
