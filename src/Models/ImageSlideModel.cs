/*
 * Holds an id, a title and raw content bytes, any of which may be null.
 */
namespace ElroVan.Models
{
    internal class ImageSlideModel
    {
        public string? ImageSlideId { get; set; }
        public string? Title { get; set; }
        public byte[]? Content { get; set; }
    }
}
