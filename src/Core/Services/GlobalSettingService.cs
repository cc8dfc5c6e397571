/*
 * Reads and writes the GlobalSettings key/value table on the server described by the first
 * SettingsJalnelia row of the local ApplicationContext. Both methods look that row up first and
 * throw when it is missing. They then build a SQL Server connection string from its Servidor,
 * Database, Username and Password and run a single text command. Each call opens and disposes its
 * own context and connection, so nothing is shared between calls.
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
    /// Key and value settings shared by every workstation in the GlobalSettings table of JALNELIA
    /// (TERMINOS_CONDICIONES, and SYNC_ARTICULOS as the article sync lock).
    /// </summary>
    internal class GlobalSettingService
    {
        public static async Task<IEnumerable<GlobalSettingsModel>> GetSettings()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                // Only the first settings row counts, and the lookup has no filter or ordering.
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // There is no WHERE clause, so every setting comes back. Under NOLOCK, a
                        // row that another workstation is updating can be read before that update
                        // commits.
                        command.CommandText = @"SELECT Id, Skey, Svalue, Sdate, Supdate FROM GlobalSettings WITH(NOLOCK)";
                        command.CommandType = CommandType.Text;

                        using (SqlDataReader reader = await command.ExecuteReaderAsync())
                        using (DataTable table = new DataTable())
                        {
                            // Load reads every row while the reader is still open, and Transform
                            // then works only on the in-memory table.
                            table.Load(reader);
                            return new DataTableToList().Transform<GlobalSettingsModel>(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value and stamps Supdate with the server time, which the sync lock reads as
        /// the moment it was taken. Returns the rows changed.
        /// </summary>
        public static int Update(GlobalSettingsModel model)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    // The connection is opened synchronously, so Update blocks the calling thread
                    // for the whole round trip.
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = @"UPDATE GlobalSettings SET Svalue = @SVALUE, Supdate = GETDATE() WHERE Id = @ID";
                        command.CommandType = CommandType.Text;
                        // A null Svalue is sent as DBNull, which sets the column to SQL NULL
                        // rather than to an empty string.
                        command.Parameters.AddWithValue("@SVALUE", (object?)model.Svalue ?? DBNull.Value);
                        // If Id is null it goes in as DBNull, and Id = NULL matches no row, so the
                        // method returns 0. An Id that does not exist also returns 0, and an
                        // existing one returns 1.
                        command.Parameters.AddWithValue("@ID", (object?)model.Id ?? DBNull.Value);
                        return command.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
