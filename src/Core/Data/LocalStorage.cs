/*
 * Maps one row of the LocalStorage table: a string key, a name and optional binary content.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElroVan.Core.Data
{
    [Table("LocalStorage")]
    public class LocalStorage
    {
        [Key]
        public string? LocalStorageId { get; set; }
        public string? Name { get; set; }
        public byte[]? Content { get; set; }
    }
}
