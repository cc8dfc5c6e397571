/*
 * Manages driver records in the database described by the first SettingsJalnelia row of
 * ApplicationContext. Each method builds its own connection string from that row, opens a
 * SqlDataConnection and runs one statement. GetConductores and GetConductor read rows by column
 * position into ConductorModel. Insert writes a row, takes the generated ConductorId from the
 * OUTPUT clause, and then calls GetConductor to return the stored record. Update and Delete return
 * the affected row count. Missing settings raise an Exception in every method.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
	class ConductoresService
	{
		public static async Task<IEnumerable<ConductorModel>> GetConductores()
		{
			var models = new List<ConductorModel>();

			// await using disposes the context asynchronously. The reads below use async calls,
			// unlike Insert, Update and Delete, which open the connection synchronously.
			await using (var context = new ApplicationContext())
			{
				if (context != null)
				{
					var settingsMobiplus = context.SettingsJalnelia.FirstOrDefault();
					if (settingsMobiplus != null)
					{
						await using (var connection = new SqlDataConnection($"Data Source={settingsMobiplus.Servidor};Initial Catalog={settingsMobiplus.Database};User ID={settingsMobiplus.Username};Password={settingsMobiplus.Password}"))
						{
							await connection.OpenAsync();
							await using (var command = connection.CreateCommand())
							{
								// The readers below use ordinals 0 to 4, so the column order in
								// this SELECT must stay as written. Only active drivers are
								// returned, sorted by name in descending order.
								command.CommandText = $@"SELECT ConductorId
                                                , Nombre
                                                , Telefono
                                                , DocumentoIdentidad
                                                , Activo
                                            FROM Conductor C WITH(NOLOCK) 
                                                WHERE Activo = 1
                                            ORDER BY C.Nombre desc;";
								command.CommandType = CommandType.Text;

								await using (var reader = await command.ExecuteReaderAsync())
								{
									if (reader.HasRows)
									{
										// ConductorId and Activo are read without a DBNull check,
										// so a NULL in either column throws. A NULL in the three
										// text columns becomes an empty string.
										while (await reader.ReadAsync())
										{
											models.Add(new ConductorModel()
											{
												ConductorId = reader.GetGuid(0),
												Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
												Telefono = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
												DocumentoIdentidad = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
												Activo = reader.GetBoolean(4)
											});
										}
									}
								}
							}
						}
					}
					else
					{
						throw new Exception("Parametros de configuracion MOBIPLUS no estan definidos");
					}
				}
			}
			// With no settings context path taken, or no rows, the list is empty.
			return models;
		}

		/// <summary>
		/// Unlike GetConductores, there is no Activo filter, so an inactive driver is also found by
		/// id.
		/// </summary>
		public static async Task<ConductorModel> GetConductor(Guid conductorId)
		{
			await using (var context = new ApplicationContext())
			{
				if (context != null)
				{
					var settingsMobiplus = context.SettingsJalnelia.FirstOrDefault();
					if (settingsMobiplus != null)
					{
						await using (var connection = new SqlDataConnection($"Data Source={settingsMobiplus.Servidor};Initial Catalog={settingsMobiplus.Database};User ID={settingsMobiplus.Username};Password={settingsMobiplus.Password}"))
						{
							await connection.OpenAsync();
							await using (var command = connection.CreateCommand())
							{
								command.CommandText = $@"SELECT 
                                                ConductorId
                                                , Nombre
                                                , Telefono
                                                , DocumentoIdentidad
                                                , Activo 
                                            FROM Conductor C WITH(NOLOCK) 
                                            WHERE ConductorId=@CONDUCTORID";
								command.Parameters.AddWithValue("@CONDUCTORID", conductorId);
								command.CommandType = CommandType.Text;

								await using (var reader = await command.ExecuteReaderAsync())
								{
									if (reader.HasRows)
									{
										// Only the first row is read, and ConductorId is expected
										// to match at most one row.
										await reader.ReadAsync();
										var model = new ConductorModel()
										{
											ConductorId = reader.GetGuid(0),
											Nombre = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
											Telefono = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
											DocumentoIdentidad = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
											Activo = reader.GetBoolean(4)
										};
										return model;
									}
								}
							}
						}
					}
					else
					{
						throw new Exception("Parametros de configuracion MOBIPLUS no estan definidos");
					}
				}
				else
				{
					throw new Exception("DbContext no esta inicializada");
				}
			}
			// Reached when the query finds no row, so callers receive null for an unknown id.
			return default;
		}

		/// <summary>
		/// The insert leaves Activo and ConductorId to the table, and the record is read back to
		/// get the values the database assigned.
		/// </summary>
		public static async Task<ConductorModel> Insert(ConductorModel model)
		{
			using (var context = new ApplicationContext())
			{
				if (context != null)
				{
					var settingsMobiplus = context.SettingsJalnelia.FirstOrDefault();
					if (settingsMobiplus != null)
					{
						using (var connection = new SqlDataConnection($"Data Source={settingsMobiplus.Servidor};Initial Catalog={settingsMobiplus.Database};User ID={settingsMobiplus.Username};Password={settingsMobiplus.Password}"))
						{
							connection.OpenConnection();
							using (var command = connection.CreateCommand())
							{
								// OUTPUT INSERTED.ConductorId returns the new row's id as the
								// single scalar result of the INSERT.
								command.CommandText = $@"INSERT INTO Conductor (Nombre, Telefono, DocumentoIdentidad)
                                             OUTPUT INSERTED.ConductorId
                                             VALUES (@NOMBRE, @TELEFONO, @DOCIDENTIDAD)";
								command.CommandType = CommandType.Text;
								// AddWithValue with a null property value fails at execution,
								// because a null value is not sent as a database NULL; empty
								// fields are passed as empty strings.
								command.Parameters.AddWithValue("@NOMBRE", model.Nombre);
								command.Parameters.AddWithValue("@TELEFONO", model.Telefono ?? string.Empty);
								command.Parameters.AddWithValue("@DOCIDENTIDAD", model.DocumentoIdentidad ?? string.Empty);
								// ExecuteScalar runs synchronously, even though the method is
								// async.
								var result = command.ExecuteScalar();
								if (result != null && result is Guid)
								{
									var conductorId = (Guid)result;
									// GetConductor opens a separate connection while this one is
									// still open. Its result reflects the database's values, such
									// as the default Activo.
									return await GetConductor(conductorId);
								}
								else
								{
									// Any scalar that is not a Guid, including null, is treated as
									// a failed save.
									throw new Exception("Ocurrio un error al guardar el registro");
								}
							}
						}
					}
					else
					{
						throw new Exception("Parametros de configuracion MOBIPLUS no estan definidos");
					}
				}
				else
				{
					throw new Exception("DbContext NOT initialize");
				}
			}

		}

		/// <summary>
		/// Returns the number of rows changed: 0 when no driver has model.ConductorId, and 1 when
		/// the id matches. Activo is not part of the update.
		/// </summary>
		public static async Task<int> Update(ConductorModel model)
		{
			using (var context = new ApplicationContext())
			{
				if (context != null)
				{
					var settingsMobiplus = context.SettingsJalnelia.FirstOrDefault();
					if (settingsMobiplus != null)
					{
						using (var connection = new SqlDataConnection($"Data Source={settingsMobiplus.Servidor};Initial Catalog={settingsMobiplus.Database};User ID={settingsMobiplus.Username};Password={settingsMobiplus.Password}"))
						{
							connection.OpenConnection();
							using (var command = connection.CreateCommand())
							{
								command.CommandText = $@"UPDATE Conductor SET Nombre = @NOMBRE, Telefono = @TELEFONO, DocumentoIdentidad = @DOCIDENTIDAD
                                             WHERE ConductorId = @CONDUCTORID";
								command.CommandType = CommandType.Text;
								command.Parameters.AddWithValue("@NOMBRE", model.Nombre);
								command.Parameters.AddWithValue("@TELEFONO", model.Telefono ?? string.Empty);
								command.Parameters.AddWithValue("@DOCIDENTIDAD", model.DocumentoIdentidad ?? string.Empty);
								command.Parameters.AddWithValue("@CONDUCTORID", model.ConductorId);
								return await command.ExecuteNonQueryAsync();
							}
						}
					}
					else
					{
						throw new Exception("Parametros de configuracion MOBIPLUS no estan definidos");
					}
				}
				else
				{
					throw new Exception("DbContext NOT initialize");
				}
			}

		}

		/// <summary>
		/// Only model.ConductorId is used. The other fields of the model are ignored. The result is
		/// the number of deleted rows, 0 for an unknown id.
		/// </summary>
		public static async Task<int> Delete(ConductorModel model)
		{
			using (var context = new ApplicationContext())
			{
				if (context != null)
				{
					var settingsMobiplus = context.SettingsJalnelia.FirstOrDefault();
					if (settingsMobiplus != null)
					{
						using (var connection = new SqlDataConnection($"Data Source={settingsMobiplus.Servidor};Initial Catalog={settingsMobiplus.Database};User ID={settingsMobiplus.Username};Password={settingsMobiplus.Password}"))
						{
							connection.OpenConnection();
							using (var command = connection.CreateCommand())
							{
								command.CommandText = $@"DELETE FROM Conductor WHERE ConductorId = @CONDUCTORID";
								command.CommandType = CommandType.Text;
								command.Parameters.AddWithValue("@CONDUCTORID", model.ConductorId);
								return await command.ExecuteNonQueryAsync();
							}
						}
					}
					else
					{
						throw new Exception("Parametros de configuracion MOBIPLUS no estan definidos");
					}
				}
				else
				{
					throw new Exception("DbContext NOT initialize");
				}
			}

		}
	}
}
