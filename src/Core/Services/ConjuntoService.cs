/*
 * Reads every CONJUNTO code and name from the accounting database, whose connection details come
 * from the first SettingsSoftland row in ApplicationContext. GetConjuntos opens the connection
 * synchronously and streams rows through an async reader into a list. It returns that list after
 * the connection and context are disposed. Missing settings raise an Exception.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace ElroVan.Core.Services
{
    public class ConjuntoService
    {
        public static async Task<IEnumerable<ConjuntoModel>> GetConjuntos()
        {
            var models = new List<ConjuntoModel>();

            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingsSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingsSoftland != null)
                    {
                        using (var connection = new SqlDataConnection($"Data Source={settingsSoftland.Servidor};Initial Catalog={settingsSoftland.Database};User ID={settingsSoftland.Username};Password={settingsSoftland.Password}"))
                        {
                            connection.OpenConnection();
                            using (var command = connection.CreateCommand())
                            {
                                // The schema is fixed as ERPADMIN in the text and is not taken
                                // from the Esquema setting. There is no ORDER BY, so row order is
                                // whatever the server returns.
                                command.CommandText = $@"SELECT C.CONJUNTO, C.NOMBRE FROM ERPADMIN.CONJUNTO C";
                                command.CommandType = CommandType.Text;

                                using (var reader = await command.ExecuteReaderAsync())
                                {

                                    if (reader.HasRows)
                                    {
                                        while (await reader.ReadAsync())
                                        {
                                            // Both columns are read by position and a DBNull
                                            // becomes an empty string, so neither model field is
                                            // ever null.
                                            models.Add(new ConjuntoModel()
                                            {
                                                Conjunto = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                                Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1)
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                    }
                }
            }
            // An empty list is returned when the query yields no rows.
            return models;
        }
    }
}
