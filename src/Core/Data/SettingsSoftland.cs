using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElroVan.Core.Data
{
    /// <summary>
    /// Connection settings of the Softland ERP; only the first row is read.
    /// </summary>
    [Table("SettingsSoftland")]
    public class SettingsSoftland
    {
        [Key]
        [MaxLength(45)]
        public string? SettingsSoftlandId { get; set; }
        public string? Servidor { get; set; }
        public string? Puerto { get; set; }
        public string? Database { get; set; }
        public string? Esquema { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
    }
}
