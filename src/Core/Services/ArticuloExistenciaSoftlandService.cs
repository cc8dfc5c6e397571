/*
 * Reads stock per warehouse from the Softland database. The connection details and schema come
 * from the first SettingsSoftland row in the local ApplicationContext. GetExistencias splits a
 * comma-separated warehouse list with ParseBodegas, binds each value as its own parameter and
 * builds an IN clause from the parameter names. Results come back in the same model type used for
 * JALNELIA stock.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    internal class ArticuloExistenciaSoftlandService
    {
        public static async Task<IEnumerable<ArticuloExistenciaJalneliaModel>> GetExistencias(string bodegas)
        {
            List<ArticuloExistenciaJalneliaModel> models = new();
            await using var context = new ApplicationContext();
            if (context is not null)
            {
                var settingsSoftland = context.SettingsSoftland.FirstOrDefault();
                // With no settings row the method throws, as the JALNELIA service does.
                if (settingsSoftland is not null)
                {
                    string strConnection = $"Data Source={settingsSoftland.Servidor};Initial Catalog={settingsSoftland.Database};User ID={settingsSoftland.Username};Password={settingsSoftland.Password}";
                    using var connection = new SqlDataConnection(strConnection);
                    connection.OpenConnection();
                    await using (var command = connection.CreateCommand())
                    {
                        // A null list is treated as empty. ParseBodegas turns an empty list into
                        // one empty value, so the query then matches only BODEGA equal to an empty
                        // string.
                        var valoresBodega = ParseBodegas(bodegas ?? string.Empty);
                        var nombresParametros = new List<string>();
                        for (int i = 0; i < valoresBodega.Count; i++)
                        {
                            // Names are numbered by position; for example, three warehouses give
                            // @BODEGA0, @BODEGA1, @BODEGA2 and the clause IN (@BODEGA0, @BODEGA1,
                            // @BODEGA2).
                            var nombre = $"@BODEGA{i}";
                            nombresParametros.Add(nombre);
                            command.Parameters.AddWithValue(nombre, valoresBodega[i]);
                        }

                        // Esquema from the settings goes directly into the SQL text, while the
                        // warehouse values travel only as parameters.
                        command.CommandText = $"SELECT ARTICULO, BODEGA, CANT_DISPONIBLE FROM {settingsSoftland.Esquema}.EXISTENCIA_BODEGA WHERE BODEGA IN ({string.Join(", ", nombresParametros)})";
                        command.CommandType = CommandType.Text;

                        await using (var reader = await command.ExecuteReaderAsync())
                        {
                            if (reader.HasRows)
                            {
                                while (await reader.ReadAsync())
                                {
                                    // Columns are read by ordinal, in the order the SELECT lists
                                    // them.
                                    models.Add(new ArticuloExistenciaJalneliaModel()
                                    {
                                        Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                        Bodega = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                        Disponible = reader.GetDecimal(2),
                                    });
                                }
                            }
                        }
                    }
                }
                else
                    throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
            }

            return models;
        }

        /// <summary>
        /// Splits a list such as 'A1', 'B 2',C3 into A1, B 2 and C3. Commas outside quotes separate
        /// values, the quote marks are dropped, and whitespace is kept only inside quotes.
        /// </summary>
        internal static List<string> ParseBodegas(string bodegas)
        {
            var values = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < bodegas.Length; i++)
            {
                char c = bodegas[i];
                if (c == '\'')
                {
                    // Inside quotes, a doubled quote becomes one quote and the index skips the
                    // second one; for example, 'D''1' yields D'1.
                    if (quoted && i + 1 < bodegas.Length && bodegas[i + 1] == '\'')
                    {
                        current.Append('\'');
                        i++;
                    }
                    else
                        quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    // Empty entries are kept; for example, a trailing comma in A1, adds an empty
                    // string value.
                    values.Add(current.ToString());
                    current.Clear();
                }
                else if (quoted || !char.IsWhiteSpace(c))
                    current.Append(c);
            }
            // The last value is always added, so empty input still returns one empty string, and
            // text after an unclosed quote is kept as a value.
            values.Add(current.ToString());
            return values;
        }
    }
}
