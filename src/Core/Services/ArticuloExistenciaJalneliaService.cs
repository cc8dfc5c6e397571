/*
 * Reads and writes the ExistenciaBodega stock table in the JALNELIA database. The connection
 * details come from the first SettingsJalnelia row in the local ApplicationContext. Each method
 * opens its own context and connection, builds the same connection string, and throws if no
 * settings row exists. The two GetExistencias overloads read rows into models, turning NULL text
 * into an empty string and a NULL quantity into zero. InsertAll and EditAll reuse one command for
 * the whole batch, swap the parameters for each model and add up the affected rows; DeleteAll
 * empties the table and returns how many rows it removed.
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
    internal class ArticuloExistenciaJalneliaService
    {
        /// <summary>
        /// Returns every stock row ordered by warehouse; an empty table gives an empty list, not
        /// null.
        /// </summary>
        public static async Task<IEnumerable<ArticuloExistenciaJalneliaModel>> GetExistencias()
        {
            List<ArticuloExistenciaJalneliaModel> models = new();
            await using var context = new ApplicationContext();
            if (context is not null)
            {
                // FirstOrDefault has no ordering, so it takes whichever settings row the local
                // database returns first.
                var settingsJalnelia = context.SettingsJalnelia.FirstOrDefault();
                // With no settings row the method throws instead of returning an empty list, so
                // callers can tell missing configuration apart from having no stock.
                if (settingsJalnelia is not null)
                {
                    // Built from the settings row's Servidor, Database, Username and Password
                    // fields.
                    string strConnection = $"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}";
                    using var connection = new SqlDataConnection(strConnection);
                    // Opened synchronously before the command is created, because the command
                    // needs an open connection to run.
                    connection.OpenConnection();
                    using (var command = connection.CreateCommand())
                    {
                        // SELECT * depends on column order: Articulo, Bodega and Disponible must
                        // be the first three columns for the reads by ordinal below.
                        command.CommandText = "SELECT * FROM ExistenciaBodega ORDER BY Bodega;";
                        command.CommandType = CommandType.Text;

                        using (var reader = await command.ExecuteReaderAsync())
                        {
                            // With no rows the loop is skipped and the empty list is returned.
                            if (reader.HasRows)
                            {
                                while (await reader.ReadAsync())
                                {
                                    // A NULL article or warehouse becomes an empty string and a
                                    // NULL quantity becomes 0, so these three properties never
                                    // come back null.
                                    models.Add(new ArticuloExistenciaJalneliaModel()
                                    {
                                        Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                        Bodega = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                        Disponible = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                                    });
                                }
                            }
                        }
                    }
                }
                else
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }

            return models;
        }

        /// <summary>
        /// Works like the parameterless overload but is filtered to one article. Connection,
        /// command and reader use await using, so they are disposed asynchronously.
        /// </summary>
        public static async Task<IEnumerable<ArticuloExistenciaJalneliaModel>> GetExistencias(string articulo)
        {
            List<ArticuloExistenciaJalneliaModel> models = new();
            await using var context = new ApplicationContext();
            if (context is not null)
            {
                var settingsJalnelia = context.SettingsJalnelia.FirstOrDefault();
                if (settingsJalnelia is not null)
                {
                    string strConnection = $"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}";
                    await using var connection = new SqlDataConnection(strConnection);
                    connection.OpenConnection();
                    await using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM ExistenciaBodega WHERE Articulo=@ARTICULO ORDER BY Bodega;";
                        command.CommandType = CommandType.Text;
                        // AddWithValue takes the parameter type from the .NET string value.
                        command.Parameters.AddWithValue("@ARTICULO", articulo);

                        await using (var reader = await command.ExecuteReaderAsync())
                        {
                            if (reader.HasRows)
                            {
                                while (await reader.ReadAsync())
                                {
                                    models.Add(new ArticuloExistenciaJalneliaModel()
                                    {
                                        Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                        Bodega = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                        Disponible = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                                    });
                                }
                            }
                        }
                    }
                }
                else
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }

            return models;
        }

        /// <summary>
        /// Inserts each model as a new row on a thread-pool thread and returns the total rows
        /// affected; for example, three models that each insert give 3.
        /// </summary>
        public static async Task<int> InsertAll(IEnumerable<ArticuloExistenciaJalneliaModel> models)
        {
            // Task.Run moves the synchronous context, connection and execute calls off the
            // caller's thread.
            return await Task.Run(() =>
            {
                using var context = new ApplicationContext();
                if (context is not null)
                {
                    var settingsJalnelia = context.SettingsJalnelia.FirstOrDefault();
                    if (settingsJalnelia is not null)
                    {
                        string strConnection = $"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}";
                        using var connection = new SqlDataConnection(strConnection);
                        connection.OpenConnection();
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = "INSERT INTO ExistenciaBodega (Articulo, Bodega, Disponible) VALUES (@ARTICULO, @BODEGA, @DISPONIBLE);";
                            command.CommandType = CommandType.Text;

                            // No transaction wraps this loop, so if one insert throws, the rows
                            // already inserted stay and the exception comes out of the returned
                            // task.
                            int total = 0;
                            foreach (var model in models)
                            {
                                // Parameters are cleared and added again for each model, so one
                                // command object is reused with fresh values.
                                command.Parameters.Clear();
                                // A null article or warehouse is stored as an empty string, not as
                                // NULL.
                                command.Parameters.AddWithValue("@ARTICULO", model.Articulo ?? string.Empty);
                                command.Parameters.AddWithValue("@BODEGA", model.Bodega ?? string.Empty);
                                command.Parameters.AddWithValue("@DISPONIBLE", model.Disponible);

                                // EndExecuteNonQuery is called right after BeginExecuteNonQuery,
                                // so it blocks until that row is written and the inserts run one
                                // after another.
                                var ar = command.BeginExecuteNonQuery();
                                total += command.EndExecuteNonQuery(ar);
                            }

                            return total;
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }

                return 0;
            });
        }

        /// <summary>
        /// Updates Disponible for each model's article and warehouse pair and returns the total
        /// rows matched. A pair with no row adds 0, so five models with one unknown pair give 4.
        /// </summary>
        public static async Task<int> EditAll(IEnumerable<ArticuloExistenciaJalneliaModel> models)
        {
            return await Task.Run(() =>
            {
                using var context = new ApplicationContext();
                if (context is not null)
                {
                    var settingsJalnelia = context.SettingsJalnelia.FirstOrDefault();
                    if (settingsJalnelia is not null)
                    {
                        string strConnection = $"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}";
                        using var connection = new SqlDataConnection(strConnection);
                        connection.OpenConnection();
                        using (var command = connection.CreateCommand())
                        {
                            // Articulo and Bodega together pick the row; only Disponible changes.
                            command.CommandText = "UPDATE ExistenciaBodega SET Disponible=@DISPONIBLE WHERE Articulo=@ARTICULO AND Bodega=@BODEGA;";
                            command.CommandType = CommandType.Text;

                            int total = 0;
                            foreach (var model in models)
                            {
                                command.Parameters.Clear();
                                // The parameters are added in a different order from the SQL text;
                                // SqlClient binds them by name, so this works.
                                command.Parameters.AddWithValue("@DISPONIBLE", model.Disponible);
                                command.Parameters.AddWithValue("@ARTICULO", model.Articulo ?? string.Empty);
                                command.Parameters.AddWithValue("@BODEGA", model.Bodega ?? string.Empty);

                                var ar = command.BeginExecuteNonQuery();
                                total += command.EndExecuteNonQuery(ar);
                            }

                            return total;
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }

                return 0;
            });
        }

        /// <summary>
        /// Removes every row from ExistenciaBodega and returns how many were deleted; an empty
        /// table gives 0.
        /// </summary>
        public static async Task<int> DeleteAll()
        {
            // Unlike InsertAll and EditAll, this lambda is async, so it can await OpenAsync and
            // dispose connection and command asynchronously.
            return await Task.Run(async () =>
            {
                await using var context = new ApplicationContext();
                if (context is not null)
                {
                    var settingsJalnelia = context.SettingsJalnelia.FirstOrDefault();
                    if (settingsJalnelia is not null)
                    {
                        string strConnection = $"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}";
                        await using var connection = new SqlDataConnection(strConnection);
                        await connection.OpenAsync();
                        await using (var command = connection.CreateCommand())
                        {
                            var strBuilder = new StringBuilder();
                            strBuilder.Append("DELETE FROM ExistenciaBodega");
                            command.CommandText = strBuilder.ToString();
                            command.CommandType = CommandType.Text;

                            var ar = command.BeginExecuteNonQuery();

                            // The count comes straight from the DELETE, which has no WHERE clause,
                            // so it equals the table's row count before the call.
                            return command.EndExecuteNonQuery(ar);
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }

                return 0;
            });
        }
    }
}
