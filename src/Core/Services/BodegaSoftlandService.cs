/*
 * Loads warehouse codes and names from the Softland database, whose connection details and schema
 * come from the first SettingsSoftland row. It disposes the context, connection, command and
 * reader asynchronously and returns an empty list when the table has no rows.
 */
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System;
using ElroVan.Core.Connections;

namespace ElroVan.Core.Services
{
    internal class BodegaSoftlandService
    {
        public async static Task<IEnumerable<BodegaSoftlandModel>> GetBodegas()
        {
            List<BodegaSoftlandModel> models = new List<BodegaSoftlandModel>();
            await using (ApplicationContext context = new ApplicationContext()) {
                if (context is not null) {
                    SettingsSoftland softland = context.SettingsSoftland.FirstOrDefault();
					
                    if (softland is not null)
					{
						await using (SqlDataConnection connection = new SqlDataConnection($"Data Source={softland.Servidor};Initial Catalog={softland.Database};User ID={softland.Username};Password={softland.Password}"))
						{
							await connection.OpenAsync();
							await using (SqlCommand command = connection.CreateCommand())
							{
								// The schema name from settings is spliced into the query text
								// because a table prefix cannot be passed as a SQL parameter. The
								// warehouse code is read as text, not as a numeric id.
								command.CommandText = $"SELECT B.BODEGA, B.NOMBRE FROM {softland.Esquema}.BODEGA B WITH(NOLOCK) ORDER BY B.BODEGA";
								command.CommandType = CommandType.Text;
								await using (SqlDataReader reader = await command.ExecuteReaderAsync()) {
									if (reader.HasRows) {
										while (await reader.ReadAsync()) {
											// A NULL code or name becomes an empty string.
											models.Add(new BodegaSoftlandModel() { 
												Codigo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
												Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1)
											});
										}
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
				}
			}
			return models;
        }	
    }
}
