/*
 * Plain data holder for two nullable strings, a sales center and a sales account.
 */
namespace ElroVan.Models
{
    internal class ArticuloCuentaModel
    {
        public string? CentroVentasLoc { get; set; }
        public string? CuentaVentasLoc { get; set; }
    }
}
