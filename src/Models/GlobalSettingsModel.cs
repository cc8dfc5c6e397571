/*
 * Holds one key-value setting with an id and nullable creation and update dates.
 */
using System;

namespace ElroVan.Models
{
    internal class GlobalSettingsModel
    {
        public string? Id { get; set; }
        public string? Skey { get; set; }
        public string? Svalue { get; set; }
        public DateTime? Sdate { get; set; }
        public DateTime? Supdate { get; set; }
    }
}
