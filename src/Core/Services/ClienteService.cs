/*
 * Looks up customers in the JALNELIA Cliente table, either by partial name, phone and document
 * filters joined with AND, or by exact id. Each call reads the first settings row, opens its own
 * connection and maps columns by position into ClienteModel, turning NULL text into empty strings.
 */
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System;
using ElroVan.Core.Connections;

namespace ElroVan.Core.Services
{
	/// <summary>
	/// Customer lookups against the JALNELIA Cliente table.
	/// </summary>
	internal class ClienteService
	{
		/// <summary>
		/// Each filter is wrapped in % on both sides, so an empty argument becomes '%%' and matches
		/// any non-NULL value. A customer whose phone is NULL is still excluded even when telefono
		/// is empty, since LIKE never matches NULL. Characters such as % or _ in the input act as
		/// wildcards.
		/// </summary>
		public async static Task<IEnumerable<ClienteModel>> GetCliente(string nombre, string telefono, string documento)
		{
			List<ClienteModel> models = new List<ClienteModel>();
			using (ApplicationContext context = new ApplicationContext())
			{
				if (context is not null) {
					SettingsJalnelia settings = context.SettingsJalnelia.FirstOrDefault();
					if (settings is not null) {
						using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
						{
							connection.OpenConnection();
							using (SqlCommand command = connection.CreateCommand())
							{
								command.CommandText = @"select id_cliente, nombre_cliente, numero_contacto, documento from Cliente c where nombre_cliente like '%' + @nombre + '%' and numero_contacto like '%' + @telefono + '%' and documento like '%' + @documento + '%';";
								command.CommandType = System.Data.CommandType.Text;
								// Null arguments are bound as empty strings; a NULL parameter
								// would make each LIKE comparison unknown and exclude every row.
								command.Parameters.AddWithValue("@nombre", nombre ?? string.Empty);
								command.Parameters.AddWithValue("@telefono", telefono ?? string.Empty);
								command.Parameters.AddWithValue("@documento", documento ?? string.Empty);
								using (SqlDataReader reader = await command.ExecuteReaderAsync())
								{
									if (reader.HasRows)
									{
										while (await reader.ReadAsync())
										{
											models.Add(new ClienteModel()
											{
												IdCliente = reader.GetInt32(0),
												Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
												Telefono = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
												Documento = reader.IsDBNull(3) ? string.Empty : reader.GetString(3)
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

		/// <summary>
		/// Returns the customer with that id, including the e-mail column the search overload
		/// leaves out, or null when no row matches, so callers must check for null.
		/// </summary>
		public async static Task<ClienteModel> GetCliente(int id)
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
								command.CommandText = "SELECT id_cliente, nombre_cliente, numero_contacto, documento, correo_electronico FROM Cliente c WHERE c.id_cliente = @cliente;";
								command.CommandType = System.Data.CommandType.Text;
								command.Parameters.AddWithValue("@cliente", id);
								using (SqlDataReader reader = await command.ExecuteReaderAsync())
								{
									// Only the first row is read, so if several rows shared the
									// id, the rest would be ignored.
									if (reader.HasRows)
									{
										await reader.ReadAsync();
										return new ClienteModel()
										{
											IdCliente = reader.GetInt32(0),
											Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
											Telefono = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
											Documento = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
											CorreoElectronico = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
										};
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return null;
		}
	}
}
