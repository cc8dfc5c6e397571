/*
 * Reads rows of the Usuario table of the JALNELIA database: one user by username, including the
 * password column, or the whole list without it. Both methods read the first SettingsJalnelia row
 * and open their own connection.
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
    /// Reads the users of the Usuario table of JALNELIA; the callers compare the passwords.
    /// </summary>
    internal class UsuarioService
    {
        /// <summary>
        /// Returns null when no user has this username.
        /// </summary>
        public static UsuarioJalneliaModel? GetUsuario(string username)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    // This method is synchronous, so it opens with OpenConnection and fills the
                    // table without await.
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // Username is matched with =, so case and trailing-space handling follow
                        // the column's collation. There is no ORDER BY, so if several rows share a
                        // username, which one FirstOrDefault returns is not fixed.
                        command.CommandText = @"SELECT Nombre, Username, Password, UserLevelId FROM Usuario WITH(NOLOCK) WHERE Username = @USERNAME";
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@USERNAME", username);

                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        using (DataTable table = new DataTable())
                        {
                            adapter.Fill(table);
                            return new DataTableToList().Transform<UsuarioJalneliaModel>(table).FirstOrDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists every user, sorted by name. The Password column is not selected, so no password
        /// leaves the database in this list.
        /// </summary>
        public static async Task<IEnumerable<UsuarioJalneliaModel>> GetUsuarios()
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
                        command.CommandText = @"SELECT Nombre, Username, UserLevelId FROM Usuario WITH(NOLOCK) ORDER BY Nombre";
                        command.CommandType = CommandType.Text;

                        using (SqlDataReader reader = await command.ExecuteReaderAsync())
                        using (DataTable table = new DataTable())
                        {
                            // Load reads the whole result into the table before the reader and the
                            // connection are disposed.
                            table.Load(reader);
                            return new DataTableToList().Transform<UsuarioJalneliaModel>(table);
                        }
                    }
                }
            }
        }
    }
}
