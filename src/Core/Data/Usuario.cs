/*
 * Entity mapped to the Usuario table, keyed by the string UsuarioId, with Username, Password and
 * Nombre columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElroVan.Core.Data
{
    [Table("Usuario")]
    public class Usuario
    {
        [Key]
        public string? UsuarioId { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? Nombre { get; set; }
    }
}
