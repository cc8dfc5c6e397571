/*
 * Maintains the Vehiculo table of the JALNELIA database: it lists active vehicles, reads one
 * vehicle by id, and inserts, updates and deletes by id. Each method reads the first
 * SettingsJalnelia row and opens its own connection. Both reads go through Read, so their SELECT
 * lists must keep the same column order. Insert ends by calling GetVehiculo to return the stored
 * row, which opens a second connection while the first is still open.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Data;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// Lists, reads, adds, edits and removes vehicles in the JALNELIA database, as
    /// ConductoresService does for drivers.
    /// </summary>
    internal class VehiculoService
    {
        /// <summary>
        /// Returns only active vehicles, sorted by plate; an empty list when none match.
        /// </summary>
        public static async Task<IEnumerable<VehiculoModel>> GetVehiculos()
        {
            // The list stays empty when no vehicle is active, and it is returned after the reader,
            // command, connection and context are disposed.
            var models = new List<VehiculoModel>();

            await using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                // Only the first settings row is used; when the table is empty the method throws
                // before opening any connection.
                if (settings != null)
                {
                    await using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        await connection.OpenAsync();
                        await using (var command = connection.CreateCommand())
                        {
                            // Because of Activo = 1, a vehicle marked inactive drops out of this
                            // list. It can still be loaded by GetVehiculo and still shows on
                            // routes, since RutaDetalleService.GetRutas joins Vehiculo without
                            // this filter.
                            command.CommandText = @"SELECT VehiculoId
                                                , Placa
                                                , Marca
                                                , Tipo
                                                , Activo
                                            FROM Vehiculo V WITH(NOLOCK)
                                                WHERE Activo = 1
                                            ORDER BY V.Placa;";
                            command.CommandType = CommandType.Text;

                            await using (var reader = await command.ExecuteReaderAsync())
                            {
                                while (await reader.ReadAsync())
                                {
                                    // Read takes columns by ordinal, so it depends on the five
                                    // columns being selected in the order above.
                                    models.Add(Read(reader));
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
        /// Returns null when no vehicle has this id; inactive vehicles are returned too.
        /// </summary>
        public static async Task<VehiculoModel?> GetVehiculo(Guid vehiculoId)
        {
            // Insert also uses this method to return the row as stored.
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
                            command.CommandText = @"SELECT VehiculoId, Placa, Marca, Tipo, Activo
                                            FROM Vehiculo V WITH(NOLOCK)
                                            WHERE VehiculoId = @VEHICULOID";
                            // The Guid is sent as a uniqueidentifier, so Guid.Empty matches only a
                            // row stored with that exact value.
                            command.Parameters.AddWithValue("@VEHICULOID", vehiculoId);
                            command.CommandType = CommandType.Text;

                            await using (var reader = await command.ExecuteReaderAsync())
                            {
                                if (await reader.ReadAsync())
                                    return Read(reader);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
            }
            return default;
        }

        /// <summary>
        /// Inserts a vehicle and returns the row as stored, so database defaults such as the id and
        /// Activo are reflected.
        /// </summary>
        public static async Task<VehiculoModel> Insert(VehiculoModel model)
        {
            using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        // The method runs synchronously up to ExecuteScalar and awaits only the
                        // reload.
                        connection.OpenConnection();
                        using (var command = connection.CreateCommand())
                        {
                            // The id is generated by the database and read back through OUTPUT.
                            command.CommandText = @"INSERT INTO Vehiculo (Placa, Marca, Tipo)
                                             OUTPUT INSERTED.VehiculoId
                                             VALUES (@PLACA, @MARCA, @TIPO)";
                            command.CommandType = CommandType.Text;
                            // A null Placa, Marca or Tipo is stored as an empty string rather than
                            // NULL; Update follows the same rule.
                            command.Parameters.AddWithValue("@PLACA", model.Placa ?? string.Empty);
                            command.Parameters.AddWithValue("@MARCA", model.Marca ?? string.Empty);
                            command.Parameters.AddWithValue("@TIPO", model.Tipo ?? string.Empty);
                            // The pattern test sends a null or non-Guid scalar to the throw below.
                            // Otherwise the row is reloaded through GetVehiculo, so the returned
                            // model carries Activo as the database set it. If the reload finds
                            // nothing, the same error is thrown.
                            if (command.ExecuteScalar() is Guid vehiculoId)
                            {
                                return await GetVehiculo(vehiculoId) ?? throw new Exception("Ocurrio un error al guardar el registro");
                            }
                            throw new Exception("Ocurrio un error al guardar el registro");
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
        /// Returns the number of rows changed; 0 means no vehicle had this id.
        /// </summary>
        public static async Task<int> Update(VehiculoModel model)
        {
            using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        connection.OpenConnection();
                        using (var command = connection.CreateCommand())
                        {
                            // Activo is not among the columns written, so an update never changes
                            // whether a vehicle is active.
                            command.CommandText = @"UPDATE Vehiculo SET Placa = @PLACA, Marca = @MARCA, Tipo = @TIPO
                                             WHERE VehiculoId = @VEHICULOID";
                            command.CommandType = CommandType.Text;
                            command.Parameters.AddWithValue("@PLACA", model.Placa ?? string.Empty);
                            command.Parameters.AddWithValue("@MARCA", model.Marca ?? string.Empty);
                            command.Parameters.AddWithValue("@TIPO", model.Tipo ?? string.Empty);
                            // The row is found by VehiculoId alone. A model still holding
                            // Guid.Empty matches nothing unless such a row exists, and the method
                            // then returns 0.
                            command.Parameters.AddWithValue("@VEHICULOID", model.VehiculoId);
                            return await command.ExecuteNonQueryAsync();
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
        /// Deletes the row outright; returns the number of rows removed, 0 when the id is not found.
        /// </summary>
        public static async Task<int> Delete(VehiculoModel model)
        {
            using (var context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings != null)
                {
                    using (var connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        connection.OpenConnection();
                        using (var command = connection.CreateCommand())
                        {
                            // This removes the row itself rather than clearing Activo, so the
                            // vehicle is gone from GetVehiculo as well as from GetVehiculos.
                            command.CommandText = @"DELETE FROM Vehiculo WHERE VehiculoId = @VEHICULOID";
                            command.CommandType = CommandType.Text;
                            command.Parameters.AddWithValue("@VEHICULOID", model.VehiculoId);
                            return await command.ExecuteNonQueryAsync();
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
        /// Reads the current row in the column order VehiculoId, Placa, Marca, Tipo, Activo.
        /// </summary>
        private static VehiculoModel Read(IDataRecord reader) => new VehiculoModel()
        {
            VehiculoId = reader.GetGuid(0),
            Placa = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
            Marca = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
            Tipo = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
            Activo = reader.GetBoolean(4)
        };
    }
}
