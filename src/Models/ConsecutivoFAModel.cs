/*
 * Holds a sequence code, its description and its current value, kept as a string.
 */
namespace ElroVan.Models
{
    public class ConsecutivoFAModel
    {
        public string? CodigoConsecutivo { get; set; }
        public string? ValorConsecutivo { get; set; }
        public string? Descripcion { get; set; }
    }
}
