/*
 * Stores delivery routes with their service orders in the JALNELIA database, and reads
 * service-order details for display. GetRutas lists routes with their driver and vehicle. The two
 * public overloads build their query from OrdenServicioSelect and run it through the private
 * GetOrdenServicios, which takes exactly one parameter. Save writes the route and rewrites its
 * RutaDetalle rows inside one transaction. Each method reads the first SettingsJalnelia row and
 * opens its own connection, so calls share no state.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Data;
using System.Data.SqlClient;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// Delivery routes in the JALNELIA database: Ruta (RutaId, Fecha, ConductorId, VehiculoId,
    /// Observaciones) and its service orders in RutaDetalle (RutaId, OrdenServicio).
    /// </summary>
    internal class RutaDetalleService
    {
        /// <summary>
        /// The service-order columns the route grid, ExportRuta and the requisition sheet show, from
        /// the first IMEI row of the order (as RequisicionService.SelectRequisiciones keeps one);
        /// the caller appends its own join and WHERE.
        /// </summary>
        private const string OrdenServicioSelect = @"SELECT 
                                                O.id_orden OrdenServicio
                                                , O.orden_manual OrdenManual
                                                , CLI.nombre_cliente Cliente
                                                , CAST(I.fecha AS datetime) Fecha
                                                , MA.nombre Marca
                                                , MO.nombre Modelo
                                                , I.imei ImeiPri
                                                , I.imei2 ImeiSec
                                                , I.numero_serie NumeroSerie
                                                , I.detalle_reparacion DetalleReparacion
                                                , I.accesorio Accesorios
                                                , I.estado_fisico EstadoFisico
                                                , E.nombre Estado
                                                , R.nombre Razon
                                                , I.presupuesto Presupuesto
                                                , I.costo_mano_obra CostoManoObra
                                                , I.costo_repuesto CostoRepuesto
                                                , G.nombre Garantia
                                                , RG.nombre ResponsableGarantia
                                                , T.nombre Tecnico
                                            FROM Orden O WITH(NOLOCK)
                                                LEFT JOIN (
                                                    SELECT I.*, ROW_NUMBER() OVER (PARTITION BY I.id_orden ORDER BY I.id_imei) RowNumber
                                                    FROM IMEI I WITH(NOLOCK)
                                                ) I ON I.id_orden = O.id_orden AND I.RowNumber = 1
                                                LEFT JOIN Cliente CLI WITH(NOLOCK) ON CLI.id_cliente = I.id_cliente
                                                LEFT JOIN Marca MA WITH(NOLOCK) ON MA.id_marca = I.id_marca
                                                LEFT JOIN Modelo MO WITH(NOLOCK) ON MO.id_modelo = I.id_modelo
                                                LEFT JOIN Estado E WITH(NOLOCK) ON E.id_estado = I.id_estado
                                                LEFT JOIN Razon R WITH(NOLOCK) ON R.id_razon = I.id_razon
                                                LEFT JOIN Garantia G WITH(NOLOCK) ON G.id_garantia = I.id_garantia
                                                LEFT JOIN ResponsableGarantia RG WITH(NOLOCK) ON RG.id_responsable = I.id_responsable
                                                LEFT JOIN Tecnico T WITH(NOLOCK) ON T.id_tecnico = I.id_tecnico";

        /// <summary>
        /// Lists every route, newest first, with the id and name of its driver and the id and plate
        /// of its vehicle.
        /// </summary>
        public static async Task<IEnumerable<RutaModel>> GetRutas()
        {
            // The list is filled row by row from the reader and returned after the connection and
            // context are disposed; a database with no routes yields an empty list.
            var models = new List<RutaModel>();

            await using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    await using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        await connection.OpenAsync();
                        await using (var command = connection.CreateCommand())
                        {
                            // The LEFT JOINs keep a route whose driver or vehicle is unset or
                            // missing, with NULL in those columns. The ordinals 0 to 6 below
                            // follow this column order, so inserting or moving a column shifts
                            // every read after it. Vehiculo is joined whatever its Activo flag,
                            // unlike the list from VehiculoService.GetVehiculos.
                            command.CommandText = @"SELECT R.RutaId
                                                , R.Fecha
                                                , R.Observaciones
                                                , C.ConductorId
                                                , C.Nombre
                                                , V.VehiculoId
                                                , V.Placa
                                            FROM Ruta R WITH(NOLOCK)
                                                LEFT JOIN Conductor C WITH(NOLOCK) ON C.ConductorId = R.ConductorId
                                                LEFT JOIN Vehiculo V WITH(NOLOCK) ON V.VehiculoId = R.VehiculoId
                                            ORDER BY R.Fecha DESC;";
                            command.CommandType = CommandType.Text;

                            await using (var reader = await command.ExecuteReaderAsync())
                            {
                                while (await reader.ReadAsync())
                                {
                                    // Fecha has no null check, so a NULL Fecha makes GetDateTime
                                    // throw. The null-forgiving operator only silences the
                                    // compiler: Conductor holds null when column 3 is NULL, and
                                    // Vehiculo when column 5 is. Example: a route whose
                                    // ConductorId is set but has no matching Conductor row gets a
                                    // null Conductor.
                                    models.Add(new RutaModel()
                                    {
                                        RutaId = reader.GetGuid(0),
                                        Fecha = reader.GetDateTime(1),
                                        Observaciones = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                                        Conductor = reader.IsDBNull(3) ? null! : new ConductorModel() { ConductorId = reader.GetGuid(3), Nombre = reader.IsDBNull(4) ? string.Empty : reader.GetString(4) },
                                        Vehiculo = reader.IsDBNull(5) ? null! : new VehiculoModel() { VehiculoId = reader.GetGuid(5), Placa = reader.IsDBNull(6) ? string.Empty : reader.GetString(6) }
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
            }
            return models;
        }

        /// <summary>
        /// Looks up one service order by its number; null when it does not exist.
        /// </summary>
        public static async Task<OrdenServicioJalneliaModel?> GetOrdenServicio(int orden)
        {
            // The WHERE follows the last LEFT JOIN of OrdenServicioSelect. Because the IMEI
            // subquery keeps one device row per order, the order's row is not repeated per device.
            // FirstOrDefault turns an empty result into null, which GetExcelFormatRequisicion
            // replaces with a stub.
            var ordenes = await GetOrdenServicios($"{OrdenServicioSelect} WHERE O.id_orden = @ORDEN", new SqlParameter("@ORDEN", orden));
            return ordenes.FirstOrDefault();
        }

        /// <summary>
        /// The service orders stored for a route, by order number.
        /// </summary>
        public static Task<IEnumerable<OrdenServicioJalneliaModel>> GetOrdenServicios(Guid rutaId)
        {
            // The INNER JOIN must come after the LEFT JOINs and before the WHERE, and it keeps
            // only the orders RutaDetalle lists for this route. A RutaDetalle number with no Orden
            // row drops out, since Orden is the driving table. A route with no details returns an
            // empty sequence.
            return GetOrdenServicios($@"{OrdenServicioSelect}
                                                INNER JOIN RutaDetalle RD WITH(NOLOCK) ON RD.OrdenServicio = O.id_orden
                                            WHERE RD.RutaId = @RUTAID
                                            ORDER BY O.id_orden", new SqlParameter("@RUTAID", rutaId));
        }

        /// <summary>
        /// Shared runner for both public queries: it takes a complete SQL text and exactly one
        /// parameter, which the text must reference by the same name.
        /// </summary>
        private static async Task<IEnumerable<OrdenServicioJalneliaModel>> GetOrdenServicios(string query, SqlParameter parameter)
        {
            await using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    await using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        await connection.OpenAsync();
                        await using (var command = connection.CreateCommand())
                        {
                            command.CommandText = query;
                            command.CommandType = CommandType.Text;
                            // Each caller creates a new SqlParameter, because one already held in
                            // another command's collection cannot be added again; the object must
                            // not be cached or reused across calls.
                            command.Parameters.Add(parameter);

                            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            {
                                using (DataTable table = new DataTable())
                                {
                                    // Fill reads synchronously on the already open connection, and
                                    // the table's column names are the query's aliases, which is
                                    // what Transform receives.
                                    adapter.Fill(table);
                                    return new DataTableToList().Transform<OrdenServicioJalneliaModel>(table);
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
            }
        }

        /// <summary>
        /// Inserts the route when it has no id yet and updates it otherwise, then replaces its
        /// service orders with the given ones, all in one transaction. Returns the route's id.
        /// </summary>
        public static async Task<Guid> Save(RutaModel ruta, IEnumerable<OrdenServicioJalneliaModel> detalles)
        {
            using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        connection.OpenConnection();

                        // Every statement below runs through one command enlisted in this
                        // transaction, so the route row and its details commit or roll back
                        // together.
                        using (SqlTransaction transaction = connection.GetConnection().BeginTransaction())
                        {
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // SqlClient rejects a command on a connection with a pending local
                                // transaction unless this property is set, so it must be set
                                // before the first execute.
                                command.Transaction = transaction;
                                command.CommandType = CommandType.Text;
                                try
                                {
                                    // These four parameters are added once and reused by both the
                                    // INSERT and the UPDATE. The DELETE and the detail INSERT
                                    // simply leave unreferenced parameters unused.
                                    command.Parameters.AddWithValue("@FECHA", ruta.Fecha);
                                    // A route without a driver or vehicle stores NULL; the cast to
                                    // object? lets a Guid and DBNull.Value share one ??
                                    // expression.
                                    command.Parameters.AddWithValue("@CONDUCTORID", (object?)ruta.Conductor?.ConductorId ?? DBNull.Value);
                                    command.Parameters.AddWithValue("@VEHICULOID", (object?)ruta.Vehiculo?.VehiculoId ?? DBNull.Value);
                                    command.Parameters.AddWithValue("@OBSERVACIONES", ruta.Observaciones ?? string.Empty);

                                    Guid rutaId = ruta.RutaId;
                                    // Guid.Empty marks a route never saved. Example: a new route
                                    // takes the id the database generates through OUTPUT
                                    // INSERTED.RutaId, and that generated id is what the method
                                    // returns.
                                    if (rutaId == Guid.Empty)
                                    {
                                        command.CommandText = @"INSERT INTO Ruta (Fecha, ConductorId, VehiculoId, Observaciones)
                                                     OUTPUT INSERTED.RutaId
                                                     VALUES (@FECHA, @CONDUCTORID, @VEHICULOID, @OBSERVACIONES)";
                                        // @RUTAID is added only after the INSERT because its value
                                        // is not known before; the DELETE and the detail INSERT
                                        // below need it.
                                        rutaId = (Guid)(await command.ExecuteScalarAsync())!;
                                        command.Parameters.AddWithValue("@RUTAID", rutaId);
                                    }
                                    else
                                    {
                                        command.Parameters.AddWithValue("@RUTAID", rutaId);
                                        command.CommandText = @"UPDATE Ruta SET Fecha = @FECHA, ConductorId = @CONDUCTORID, VehiculoId = @VEHICULOID, Observaciones = @OBSERVACIONES
                                                     WHERE RutaId = @RUTAID";
                                        await command.ExecuteNonQueryAsync();
                                    }

                                    // Details are replaced, not merged. Example: a route holding
                                    // orders 10 and 11 that is saved with 11 and 12 ends with
                                    // exactly 11 and 12; saved with an empty list, it ends with
                                    // none.
                                    command.CommandText = @"DELETE FROM RutaDetalle WHERE RutaId = @RUTAID";
                                    await command.ExecuteNonQueryAsync();

                                    command.CommandText = @"INSERT INTO RutaDetalle (RutaId, OrdenServicio) VALUES (@RUTAID, @ORDEN)";
                                    // One Int parameter is added once, and only its value changes
                                    // per order, so each order costs one round trip of the same
                                    // statement. Duplicate numbers in detalles are inserted as
                                    // given. Any insert that fails sends control to the rollback.
                                    var orden = command.Parameters.Add("@ORDEN", SqlDbType.Int);
                                    foreach (var detalle in detalles)
                                    {
                                        orden.Value = detalle.OrdenServicio;
                                        await command.ExecuteNonQueryAsync();
                                    }

                                    // Commit runs only after every detail is inserted, and the id
                                    // returned is either the stored id or the generated one.
                                    transaction.Commit();
                                    return rutaId;
                                }
                                catch
                                {
                                    // Any failure, including one from the INSERT that generates
                                    // the id, undoes every statement of this save, and the
                                    // original exception is rethrown unchanged.
                                    transaction.Rollback();
                                    throw;
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
            }
        }
    }
}
