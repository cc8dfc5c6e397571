using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElroVan.Core.Data
{
    [Table("DefinicionListaPrecios")]
    public class DefinicionListaPrecios
    {
        /// <summary>
        /// No value is generated: the caller supplies the id.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string? DefinicionListaPrecioId { get; set; }
        public string? Nombre { get; set; }
    }
}
