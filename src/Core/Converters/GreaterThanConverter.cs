/*
 * Returns true when the bound value, parsed as an integer, exceeds the integer converter
 * parameter; converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElroVan.Core.Converters
{
    public class GreaterThanConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            try
            {
                // Text that fails to parse counts as 0, so a null value with parameter "-1" gives
                // 0 > -1, which is true.
                int.TryParse($"{value}", out int valor);
                int.TryParse($"{parameter}", out int umbral);
                return valor > umbral;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
