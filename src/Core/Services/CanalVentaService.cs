/*
 * Returns the active sales channels (activo = 1) from the JALNELIA database, with every column
 * handed to DataTableToList for mapping onto CanalVentaModel.
 */
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data;
using ElroVan.Core.Data;
using System.Linq;
using System;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using System.Data.Common;
using ElroVan.Core.Connections;

namespace ElroVan.Core.Services
{
    internal class CanalVentaService
    {
        /// <summary>
        /// The adapter loads the whole result into a DataTable before conversion, so every active
        /// row is read before the method returns. A missing settings row throws.
        /// </summary>
        public static IEnumerable<CanalVentaModel> GetAll()
        {
			using (ApplicationContext context = new ApplicationContext())
			{
				if (context is not null)
				{
					SettingsJalnelia settings = context.SettingsJalnelia.FirstOrDefault();

					if (settings is not null)
					{
						using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
						{
							connection.OpenConnection();
							using (SqlCommand command = connection.CreateCommand())
							{
								command.CommandText = @"SELECT * FROM CanalVenta WITH(NOLOCK) WHERE activo = 1;";
								command.CommandType = CommandType.Text;

								using (SqlDataAdapter adapter = new SqlDataAdapter(command))
								{
									using (DataTable table = new DataTable())
									{
										adapter.Fill(table);
										return new DataTableToList().Transform<CanalVentaModel>(table);
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return [];
        }
    }
}
