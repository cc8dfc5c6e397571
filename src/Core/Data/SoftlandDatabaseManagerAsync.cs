using Microsoft.EntityFrameworkCore;
using ElroVan.Core.Connections;
using System.Reflection;

namespace ElroVan.Core.Data
{
    /// <summary>
    /// Reads ERP rows into typed objects. Connection settings come from the first SettingsSoftland
    /// row of the local application database on every call.
    /// </summary>
    internal class SoftlandDatabaseManagerAsync
    {
        /// <summary>
        /// Maps each row onto a new T by matching column names to public property names. A property
        /// with no matching column keeps its default value. An empty result gives an empty list,
        /// not null.
        /// </summary>
        private static async Task<IEnumerable<T>> GetAllAsync<T>(string query, SettingsSoftland softland, Dictionary<string, object> parameters) where T : new()
        {
            var resultados = new List<T>();

            // The connection string is built from the settings fields as they stand. With no
            // settings row every field is empty, so opening will fail.
            await using var connection = new SqlDataConnection(
                $"Data Source={softland.Servidor};" +
                $"Initial Catalog={softland.Database};" +
                $"User ID={softland.Username};" +
                $"Password={softland.Password}");

            await connection.OpenAsync();

            // 1. Se crea el SqlCommand a partir de la conexión actual.
            await using var command = connection.CreateCommand();
            command.CommandText = query;
            command.CommandType = System.Data.CommandType.Text;

            // 2. Se añaden los parámetros a la consulta de forma segura.
            foreach (var param in parameters)
            {
                // A parameter whose value is null is never added. A query that still names it
                // fails at execution, so pass DBNull.Value to send SQL NULL.
                if (param.Value != null)
                {
                    command.Parameters.AddWithValue(param.Key, param.Value);
                }
            }
            //EL USING GARANTIZA QUE EL READER SE CIERRE Y LIBERE LOS RECURSOS
            await using (var reader = await command.ExecuteReaderAsync())
            {
                var propiedades = typeof(T).GetProperties();
                if (reader.HasRows)
                {
                    // Column names are read once per result set because every row shares the same
                    // schema.
                    var columnNames = new HashSet<string>(
                    Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));

                    while (await reader.ReadAsync())
                    {
                        var obj = new T();

                        foreach (var property in propiedades)
                        {
                            if (columnNames.Contains(property.Name))
                            {
                                // GetOrdinal is resolved per property and per row. Matching of
                                // names here relies on the HashSet, which is case-sensitive, so a
                                // column "NOMBRE" does not fill a property "Nombre".
                                if (reader.IsDBNull(reader.GetOrdinal(property.Name)))
                                {
                                    //Maneja propiedades anulables
                                    if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                    {
                                        // Nullable value types such as int? receive null for a
                                        // DBNull column.
                                        property.SetValue(obj, null);
                                    }
                                    else if (property.PropertyType.IsClass)
                                    {
                                        property.SetValue(obj, null);
                                    }
                                    // Si la propiedad es un tipo de valor no anulable, no se puede asignar null.
                                }
                                else
                                {
                                    // The target type is unwrapped from Nullable first because
                                    // Convert.ChangeType cannot convert to Nullable<T>. For
                                    // example, a decimal column converts to the int inside int?. A
                                    // value that does not convert throws and aborts the whole
                                    // read.
                                    property.SetValue(obj, Convert.ChangeType(reader[property.Name], Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
                                }
                            }
                        }

                        resultados.Add(obj);
                    }
                }
            } // Aquí se asegura que el reader se libere

            return resultados;
        }

        /// <summary>
        /// Same mapping as GetAllAsync but only the first row is read. Any further rows are
        /// ignored. No rows yields default, which is null for reference types.
        /// </summary>
        private static async Task<T?> GetSingleAsync<T>(string query, SettingsSoftland softland, Dictionary<string, object> parameters) where T : new()
        {

            await using var connection = new SqlDataConnection(
                $"Data Source={softland.Servidor};" +
                $"Initial Catalog={softland.Database};" +
                $"User ID={softland.Username};" +
                $"Password={softland.Password}");

            await connection.OpenAsync();

            // 1. Se crea el SqlCommand a partir de la conexión actual.
            await using var command = connection.CreateCommand();
            command.CommandText = query;
            command.CommandType = System.Data.CommandType.Text;

            // 2. Se añaden los parámetros a la consulta de forma segura.
            foreach (var param in parameters)
            {
                if (param.Value != null)
                {
                    command.Parameters.AddWithValue(param.Key, param.Value);
                }
            }
            //EL USING GARANTIZA QUE EL READER SE CIERRE Y LIBERE LOS RECURSOS
            await using (var reader = await command.ExecuteReaderAsync())
            {
                var propiedades = typeof(T).GetProperties();
                // ReadAsync is only reached when rows exist, so the first row is consumed before
                // the columns are mapped.
                if (reader.HasRows && await reader.ReadAsync())
                {
                    var columnNames = new HashSet<string>(
                    Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));

                    var obj = new T();

                    foreach (var property in propiedades)
                    {
                        if (columnNames.Contains(property.Name))
                        {
                            if (reader.IsDBNull(reader.GetOrdinal(property.Name)))
                            {
                                //Maneja propiedades anulables
                                if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                {
                                    property.SetValue(obj, null);
                                }
                                else if (property.PropertyType.IsClass)
                                {
                                    property.SetValue(obj, null);
                                }
                                // Si la propiedad es un tipo de valor no anulable, no se puede asignar null.
                            }
                            else
                            {
                                property.SetValue(obj, Convert.ChangeType(reader[property.Name], Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
                            }
                        }
                    }
                    return obj;
                }
            } // Aquí se asegura que el reader se libere

            return default;
        }

        public async Task<IEnumerable<T>> GetDataAsync<T>(string query, Dictionary<string, object> parameters) where T : new()
        {
            await using ApplicationContext context = new ApplicationContext(); //Carga la DB de la APP LOCAL
            var settings = await context.SettingsSoftland.FirstOrDefaultAsync();
            var softland = settings ?? new SettingsSoftland();
            // The query uses {0} as the schema placeholder. Any other literal brace in the query
            // must be doubled or string.Format throws. Values go only through parameters.
            return await GetAllAsync<T>(string.Format(query, settings?.Esquema ?? ""), softland, parameters); //Formatea la consulta solo con el esquema y el resto lo hacen los parametros
        }
        public async Task<T?> GetSingleDataAsync<T>(string query, Dictionary<string, object> parameters) where T : new()
        {
            await using ApplicationContext context = new ApplicationContext(); //Carga la DB de la APP LOCAL
            var settings = await context.SettingsSoftland.FirstOrDefaultAsync();
            var softland = settings ?? new SettingsSoftland();
            return await GetSingleAsync<T>(string.Format(query, settings?.Esquema ?? ""), softland, parameters); //Formatea la consulta solo con el esquema y el resto lo hacen los parametros
        }
    }
}
