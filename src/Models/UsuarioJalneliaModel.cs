namespace ElroVan.Models
{
    /// <summary>
    /// User of the JALNELIA system; UserLevelId is -1 for the local users of the application.
    /// </summary>
    internal class UsuarioJalneliaModel
    {
        public string? Nombre { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public int UserLevelId { get; set; }
    }
}
