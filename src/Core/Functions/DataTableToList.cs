using System.Data;

namespace ElroVan.Core.Functions
{
    /// <summary>
    /// Maps the rows of a DataTable onto new T objects by matching column names to public property
    /// names without regard to case. A property with no column, or without a setter, keeps its
    /// default value.
    /// </summary>
    internal class DataTableToList
    {
        public IEnumerable<T> Transform<T>(DataTable table) where T : new()
        {
            var resultados = new List<T>();
            var propiedades = typeof(T).GetProperties()
                .Where(p => p.CanWrite && table.Columns.Contains(p.Name))
                .ToList();

            foreach (DataRow row in table.Rows)
            {
                var obj = new T();

                foreach (var property in propiedades)
                {
                    var value = row[property.Name];

                    if (value == DBNull.Value)
                    {
                        // A non-nullable value type keeps its default: it cannot hold null.
                        if (!property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null)
                            property.SetValue(obj, null);
                    }
                    else
                    {
                        property.SetValue(obj, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
                    }
                }

                resultados.Add(obj);
            }

            return resultados;
        }
    }
}
