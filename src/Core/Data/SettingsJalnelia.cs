/*
 * EF Core entity in the local SQLite store. The services build their SQL Server connection string
 * from Servidor, Database, Username and Password.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElroVan.Core.Data
{
    /// <summary>
    /// Connection settings and defaults of the JALNELIA database; only the first row is read.
    /// </summary>
    [Table("SettingsJalnelia")]
    public class SettingsJalnelia
    {
        [Key]
        [MaxLength(45)]
        public string? SettingJalneliaId { get; set; }
        public string? Servidor { get; set; }
        public string? Puerto { get; set; }
        public string? Database { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? Direccion { get; set; }
        public string? TerminosCondiciones { get; set; }
        /// <summary>
        /// ConsumoService writes this value as the UsuarioAplicacion of every consumption and
        /// transfer it records.
        /// </summary>
        public string? UsuarioConsumos { get; set; }
        /// <summary>
        /// Becomes the BodegaDestino of each transfer. GenerarTraslados must be true before any
        /// transfer is written.
        /// </summary>
        public string? BodegaTrasladoDefecto { get; set; }
        public bool GenerarTraslados { get; set; }
        public bool MantenerPrioridadListaPrecios { get; set; }
        public decimal PorcentajePrecioBase { get; set; }
        public decimal PorcentajePrecioDistribuidor { get; set; }
        public decimal PorcentajePrecioMayorista { get; set; }
    }
}
