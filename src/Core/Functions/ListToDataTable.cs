using System.Data;

namespace ElroVan.Core.Functions
{
    /// <summary>
    /// Builds a DataTable with one column per public property, named after it, for SqlBulkCopy.
    /// </summary>
    internal static class ListToDataTable
    {
        public static DataTable ConvertToDataTable<T>(IEnumerable<T> items)
        {
            var table = new DataTable(typeof(T).Name);
            var propiedades = typeof(T).GetProperties();

            foreach (var property in propiedades)
            {
                // Nullable types are unwrapped: a DataColumn cannot be of type Nullable<T>.
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }

            foreach (var item in items)
            {
                table.Rows.Add(propiedades.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            }

            return table;
        }
    }
}
