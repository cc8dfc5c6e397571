/*
 * Holds an account code and its description, with AceptaDatos and UsaCentroCosto kept as strings,
 * not booleans.
 */
namespace ElroVan.Models
{
    public class CuentaContableModel
    {
        public string? CuentaContable { get; set; }
        public string? Descripcion { get; set; }
        public string? AceptaDatos { get; set; }
        public string? UsaCentroCosto { get; set; }
    }
}
