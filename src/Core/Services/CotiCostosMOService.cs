/*
 * Maintains the CotiCostosMO table in JALNELIA. Each method reads the first SettingsJalnelia row
 * from the local store, throws when it is missing, and opens its own connection from it. GetAll
 * loads the table through a data reader and maps it by column name. Insert adds, in one
 * transaction, the given articles whose code is not stored yet. Delete removes rows by code and
 * blocks the calling thread.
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
    /// The articles used as labour costs in quotations, in the CotiCostosMO table of JALNELIA.
    /// </summary>
    internal class CotiCostosMOService
    {
        public static async Task<IEnumerable<CotiCostosMOModel>> GetAll()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = @"SELECT Id, Articulo, Descripcion FROM CotiCostosMO WITH(NOLOCK) ORDER BY Articulo";
                        command.CommandType = CommandType.Text;

                        // Load reads the reader to its end and Transform returns a complete List,
                        // so the results outlive both.
                        using (SqlDataReader reader = await command.ExecuteReaderAsync())
                        using (DataTable table = new DataTable())
                        {
                            table.Load(reader);
                            return new DataTableToList().Transform<CotiCostosMOModel>(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caller sends its whole list on every save: articles already stored are skipped, and
        /// entries without a code (stored codes with no Softland match) are left out. Returns true
        /// once the transaction is committed.
        /// </summary>
        public static async Task<bool> Insert(IEnumerable<ArticuloSoftlandModel> articulos)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    // The transaction is begun on the underlying SqlConnection, so each command
                    // created below has to be enlisted in it.
                    using (SqlTransaction transaction = connection.GetConnection().BeginTransaction())
                    {
                        try
                        {
                            // The ?. also drops null entries from the list.
                            foreach (var articulo in articulos.Where(x => x?.Articulo != null))
                            {
                                using (SqlCommand command = connection.CreateCommand())
                                {
                                    // SqlClient refuses to run a command on a connection with a
                                    // pending local transaction unless the command carries that
                                    // transaction.
                                    command.Transaction = transaction;
                                    // IF NOT EXISTS makes repeated saves harmless: sending five
                                    // articles of which three are stored inserts two. A code
                                    // listed twice is inserted once, because the second check sees
                                    // the first insert inside the same transaction.
                                    command.CommandText = @"IF NOT EXISTS (SELECT 1 FROM CotiCostosMO WHERE Articulo = @ARTICULO)
                                        INSERT INTO CotiCostosMO (Id, Articulo, Descripcion) VALUES (@ID, @ARTICULO, @DESCRIPCION)";
                                    command.CommandType = CommandType.Text;
                                    // A new id is drawn for every candidate, even when the row
                                    // already exists and nothing is inserted.
                                    command.Parameters.AddWithValue("@ID", Guid.NewGuid());
                                    command.Parameters.AddWithValue("@ARTICULO", articulo.Articulo);
                                    // The object? cast lets ?? choose between a string and
                                    // DBNull.Value, so a missing description is stored as NULL.
                                    command.Parameters.AddWithValue("@DESCRIPCION", (object?)articulo.Descripcion ?? DBNull.Value);
                                    await command.ExecuteNonQueryAsync();
                                }
                            }
                            // An empty list, or one whose codes are all stored, still commits and
                            // returns true.
                            transaction.Commit();
                            return true;
                        }
                        catch
                        {
                            // Any failure undoes the inserts this call has made so far before the
                            // exception reaches the caller.
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the rows removed, 0 when the article was not stored.
        /// </summary>
        public static int Delete(string articulo)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = @"DELETE FROM CotiCostosMO WHERE Articulo = @ARTICULO";
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@ARTICULO", articulo);
                        // Removes every row with exactly this code.
                        return command.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
