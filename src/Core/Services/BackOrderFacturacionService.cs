/*
 * Reads and writes back-order invoicing batches: a header row in BackOrderFacturacion covering a
 * date range, plus one BackOrderFacturacionDetalle line per matching order. Each method opens its
 * own context, reads the first JALNELIA settings row, builds a SQL Server connection string from
 * it and runs its own command, so calls share no state. GetCountByFecha uses the same IMEI filter
 * that Save uses to fill the detail lines, so it tells how many lines a Save over that range would
 * insert. Save creates a batch, GetAll and GetDetalleAll read batches back, and
 * BulkCopyBackOrderFacturacionDetalle writes invoice numbers onto a batch's orders.
 */
using ElroVan.Models;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using ElroVan.Core.Data;
using System.Data.SqlClient;
using System.Data;
using ElroVan.Core.Functions;
using System.Net.NetworkInformation;
using ElroVan.Core.Connections;

namespace ElroVan.Core.Services
{
	/// <summary>
	/// Data access for invoicing back-order batches. Every method reads the first SettingsJalnelia
	/// row for the connection and throws when there is none.
	/// </summary>
	internal class BackOrderFacturacionService
	{
		/// <summary>
		/// Returns every batch, newest FechaFinal first, with all table columns handed to
		/// DataTableToList for mapping; a missing settings row throws rather than yielding an empty
		/// list.
		/// </summary>
		public static IEnumerable<BackOrderFacturacion> GetAll()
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
								command.CommandText = @"SELECT * FROM BackOrderFacturacion WITH(NOLOCK) ORDER BY FechaFinal DESC";
								command.CommandType = CommandType.Text;

								using (SqlDataAdapter adapter = new SqlDataAdapter(command))
								{
									using (DataTable table = new DataTable())
									{
										adapter.Fill(table);
										return new DataTableToList().Transform<BackOrderFacturacion>(table);
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return new List<BackOrderFacturacion>();
		}
		/// <summary>
		/// Lists the lines of one batch, matched on backorder.Id and ordered by order date;
		/// backorder must not be null because its Id is read when the parameter is bound.
		/// </summary>
		public static IEnumerable<BackOrderFacturacionDetalle> GetDetalleAll(BackOrderFacturacion backorder)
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
								// The subquery keeps one IMEI row per order (RowNumber = 1), so an
								// order with several IMEI rows still gives one line, and orders
								// with no IMEI row are dropped by the inner join. The partition is
								// ordered by its own key, so the query does not fix which IMEI row
								// supplies Factura and Cliente. Facturado is 1 only when factura
								// is neither NULL nor empty: '' gives 0, and any non-blank value
								// gives 1.
								command.CommandText = @"SELECT 
                                                BOFD.* 
                                                , CASE WHEN NULLIF(I.factura, '') IS NULL THEN CAST(0 AS BIT) ELSE CAST(1 AS BIT) END Facturado
	                                            , I.Cliente
	                                            , I.factura Factura
                                            FROM BackOrderFacturacionDetalle BOFD WITH(NOLOCK) 
                                                INNER JOIN (
		                                            SELECT 
			                                            I.id_orden Orden
			                                            , I.factura
			                                            , C.nombre_cliente Cliente
			                                            , ROW_NUMBER() OVER (PARTITION BY id_orden ORDER BY id_orden) RowNumber
		                                            FROM IMEI I WITH(NOLOCK)
			                                            LEFT JOIN Cliente C WITH(NOLOCK) ON C.id_cliente = I.id_cliente
	                                            ) I ON I.Orden = BOFD.Orden AND I.RowNumber = 1
                                            WHERE BOFD.BackOrderFacturacion = @BackOrder
                                            ORDER BY BOFD.FechaOrden";
								command.CommandType = CommandType.Text;
								command.Parameters.AddWithValue("@BackOrder", backorder.Id);

								using (SqlDataAdapter adapter = new SqlDataAdapter(command))
								{
									using (DataTable table = new DataTable())
									{
										adapter.Fill(table);
										return new DataTableToList().Transform<BackOrderFacturacionDetalle>(table);
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return new List<BackOrderFacturacionDetalle>();
		}
		/// <summary>
		/// Counts the orders that a Save over the same range would turn into detail lines, using
		/// the same status, reason and date filter.
		/// </summary>
		public async static Task<int> GetCountByFecha(DateTime inicio, DateTime final)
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
								command.CommandText = @"SELECT 
                                                COUNT(O.id_orden)
                                            FROM Orden O WITH(NOLOCK)
                                                LEFT JOIN IMEI I WITH(NOLOCK) ON I.id_orden = O.id_orden
                                            WHERE I.id_estado = 4 AND I.id_razon = 6
                                                AND CAST(I.fecha AS datetime) BETWEEN @FechaInicio AND @FechaFinal";
								command.CommandType = CommandType.Text;
								command.Parameters.AddWithValue("@FechaInicio", inicio);
								command.Parameters.AddWithValue("@FechaFinal", final);

								using (SqlDataReader reader = await command.ExecuteReaderAsync())
								{
									// COUNT returns one row even when nothing matches, so an empty
									// range gives 0 through this branch.
									if (reader.HasRows)
									{
										await reader.ReadAsync();
										return reader.GetInt32(0);
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return 0;
		}
		/// <summary>
		/// Creates the batch header for the inicio–final range and its lines in one transaction,
		/// and returns true when it commits; an overlapping range raises a SQL error that is rolled
		/// back and rethrown.
		/// </summary>
		public async static Task<bool> Save(DateTime inicio, DateTime final)
		{
			bool result = false;

			using (ApplicationContext context = new ApplicationContext())
			{
				if (context is not null)
				{
					SettingsJalnelia settings = context.SettingsJalnelia.FirstOrDefault();
					// The user is read before the settings check. A missing user falls back to the
					// "jalnelia" name when the parameter is bound.
					UsuarioJalneliaModel user = AplicacionUserService.Instance.GetAuthenticatedUser();

					if (settings is not null)
					{
						using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
						{
							connection.OpenConnection();

							using (SqlTransaction transaction = connection.GetConnection().BeginTransaction()) {
								using (SqlCommand command = connection.CreateCommand()) {
									command.Transaction = transaction;
									command.CommandType = CommandType.Text;
									try
									{
										// Ranges overlap when each starts no later than the other
										// ends, with both ends inclusive: an existing 1–10 batch
										// blocks a new 10–15 because 1 <= 15 and 10 >= 10.
										// SCOPE_IDENTITY captures the new header id for the lines.
										// Linea follows order id while rows are taken by date, so
										// orders 7 and then 3 by date get Linea 2 and 1.
										string strSql = @"DECLARE
	                                        @BACKORDER INT = 0

                                        IF EXISTS(
                                        SELECT 1
                                        FROM BackOrderFacturacion WITH(NOLOCK)
                                        WHERE FechaInicio <= @FechaFinal
	                                        AND FechaFinal >= @FechaInicio)
                                        BEGIN
	                                        RAISERROR('EXISTE UNA SUPERPOSICION CON OTRO REGISTRO EN ESTE RANGO DE FECHA ESTABLECIDO', 16, 1)
                                        END
                                        ELSE
                                            BEGIN
                                                INSERT INTO BackOrderFacturacion (FechaInicio, FechaFinal, Usuario, FechaCreacion)
                                                VALUES (@FechaInicio, @FechaFinal, @Usuario, GETDATE())
                                                SELECT @BACKORDER = SCOPE_IDENTITY();

                                                INSERT INTO BackOrderFacturacionDetalle (Orden, Linea, BackOrderFacturacion, FechaCreacion, Eliminado, FechaOrden)
                                                SELECT 
                                                    O.id_orden
                                                    , ROW_NUMBER() OVER (ORDER BY O.id_orden) Linea
                                                    , @BACKORDER BackOrderFacturacion
                                                    , GETDATE() FechaCreacion
                                                    , 0 Eliminado
	                                                , CAST(I.fecha AS datetime) Fecha
                                                FROM Orden O WITH(NOLOCK)
                                                    LEFT JOIN IMEI I WITH(NOLOCK) ON I.id_orden = O.id_orden
                                                WHERE I.id_estado = 4 AND I.id_razon = 6
                                                    AND CAST(I.fecha AS datetime) BETWEEN @FechaInicio AND @FechaFinal
                                                ORDER BY CAST(I.fecha AS datetime)
                                            END";

										command.CommandText = strSql;
										command.Parameters.AddWithValue("@FechaInicio", inicio);
										command.Parameters.AddWithValue("@FechaFinal", final);
										command.Parameters.AddWithValue("@Usuario", user?.Username ?? "jalnelia");

										// The count sums the rows the batch affects, and the
										// header insert alone adds one, so a range with no
										// matching orders still commits an empty batch. RAISERROR
										// at severity 16 arrives here as a SqlException and goes
										// to the catch.
										result = await command.ExecuteNonQueryAsync() > 0;
										if (result) transaction.Commit();
										else transaction.Rollback();
									}
									catch
									{
										// Rolls back and rethrows the same exception, so callers
										// see the SQL message, such as the overlap error.
										transaction.Rollback();
										throw;
									}
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return result;
		}
		/// <summary>
		/// Writes invoice numbers from table, which must have Orden, Linea and Factura columns,
		/// onto each order's IMEI rows and stamps the matching detail lines as modified. Returns
		/// how many rows the bulk copy reported.
		/// </summary>
		public async static Task<long> BulkCopyBackOrderFacturacionDetalle(DataTable table)
		{
			long result = 0;

			using (ApplicationContext context = new ApplicationContext())
			{
				if (context is not null)
				{
					SettingsJalnelia settings = context.SettingsJalnelia.FirstOrDefault();
					UsuarioJalneliaModel user = AplicacionUserService.Instance.GetAuthenticatedUser();

					if (settings is not null)
					{
						using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
						{
							connection.OpenConnection();

							using (SqlTransaction transaction = connection.GetConnection().BeginTransaction()) {

								try
								{
									// A # table exists only in this session, so the create, the
									// bulk copy and the updates must all run on this one
									// connection and transaction.
									string strSql = $@"CREATE TABLE #BackOrderDetalleTemporal (Orden INT, Linea INT, Factura VARCHAR(200));";

									using (SqlCommand command = connection.CreateCommand()) {
										command.CommandText = strSql;
										command.Transaction = transaction;
										await command.ExecuteNonQueryAsync();

										// Passing the transaction makes the copied rows part of
										// it, so a later failure removes them along with the
										// updates.
										using (SqlBulkCopy bulk = new SqlBulkCopy(connection.GetConnection(), SqlBulkCopyOptions.Default, transaction))
										{
											bulk.DestinationTableName = "dbo." + "#BackOrderDetalleTemporal";
											bulk.ColumnMappings.Add(table.Columns["Orden"]?.ColumnName, "Orden");
											bulk.ColumnMappings.Add(table.Columns["Linea"]?.ColumnName, "Linea");
											bulk.ColumnMappings.Add(table.Columns["Factura"]?.ColumnName, "Factura");

											// With NotifyAfter = 1 the handler runs after every
											// row and keeps the latest running total: three rows
											// set result to 1, then 2, then 3. An empty table
											// never fires the handler, so result stays 0.
											bulk.NotifyAfter = 1;
											bulk.SqlRowsCopied += (sender, args) => result = args.RowsCopied;
											
											await bulk.WriteToServerAsync(table);

											// Every IMEI row of an order in the temp table gets
											// that order's Factura. Each detail line for that
											// order gets the modification stamp, whichever batch
											// it belongs to, because the join is on Orden alone.
											strSql = @"UPDATE I SET factura = TMP.Factura
                                FROM IMEI I WITH(NOLOCK)
                                    INNER JOIN #BackOrderDetalleTemporal TMP ON TMP.Orden = I.id_orden;

                                UPDATE BFD SET FechaModificacion = GETDATE(), MOdificadoPor = @Usuario
                                FROM BackOrderFacturacionDetalle BFD WITH(NOLOCK)
                                    INNER JOIN #BackOrderDetalleTemporal TMP ON BFD.Orden = TMP.Orden;
                            
                            IF EXISTS (SELECT 1 FROM sys.tables WHERE name = '#BackOrderDetalleTemporal')
                            BEGIN
	                            DROP TABLE #BackOrderDetalleTemporal
                            END";

											command.CommandText = strSql;
											// ModificadoPor takes the authenticated user's name,
											// or 'jalnelia' when no user is returned.
											command.Parameters.AddWithValue("@Usuario", user?.Username ?? "jalnelia");
											await command.ExecuteNonQueryAsync();
											// The commit comes only after both updates succeed;
											// any exception rolls back the temp table, the copied
											// rows and the updates together.
											transaction.Commit();

										}
									}

								}
								catch (Exception)
								{
									transaction.Rollback();
									throw;
								}
							}
						}
					}
					else
						throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
				}
			}
			return result;
		}
	}
}
