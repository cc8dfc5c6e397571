/*
 * Loads every warehouse row (id, code and name) from the JALNELIA database into a list ordered by
 * code, with a fresh context and connection on each call.
 */
using ElroVan.Core.Data;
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
    /// <summary>
    /// Lists warehouses from the JALNELIA database, ordered by codigo.
    /// </summary>
    internal class BodegaService
    {
        /// <summary>
        /// Returns an empty list when the table has no rows, but throws when there is no settings
        /// row.
        /// </summary>
        public async static Task<IEnumerable<BodegaJalneliaModel>> GetBodegas()
        {
            List<BodegaJalneliaModel> models = new List<BodegaJalneliaModel>();
            using (ApplicationContext context = new ApplicationContext()) {
                if (context is not null) { 
                    SettingsJalnelia settings = context.SettingsJalnelia.FirstOrDefault();
					if (settings is not null)
					{
						using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
						{
							connection.OpenConnection();
							using (SqlCommand command = connection.CreateCommand())
							{
								command.CommandText = @"SELECT id_bodega, codigo, nombre FROM Bodega ORDER BY codigo;";
								command.CommandType = CommandType.Text;
								using (SqlDataReader reader = await command.ExecuteReaderAsync()) {
									if (reader.HasRows) {
										while (await reader.ReadAsync()) {
											// NULL columns become 0 or an empty string, so a model
											// never carries null text.
											models.Add(new BodegaJalneliaModel() { 
												IdBodega = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
												Codigo = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
												Nombre = reader.IsDBNull(2) ? string.Empty : reader.GetString(2)
											});
										}
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return models;
        }	
    }
}
