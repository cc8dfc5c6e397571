/*
 * Works on the message queue table of the mobile sales database. One method loads every queued
 * message together with its template and the customer tied to its device, and the other clears one
 * message's sending state so that it looks unsent again. Each call builds its own context and
 * connection from the settings row, so the methods share no state. ResetMensaje needs only the Id
 * of the message passed to it, for example one returned by GetMensajeria.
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
    /// Reads and resets queued customer messages in the mobile sales database, using the first
    /// SettingsJalnelia row for the connection.
    /// </summary>
    internal class AutomataMensajeriaService
    {
        /// <summary>
        /// Loads every AutomataMensajeria row, sent or not, with no filter and no ordering. The
        /// INNER JOINs drop messages whose template or IMEI row is missing, while the LEFT JOIN
        /// keeps messages whose device has no customer and leaves NombreCliente and Email null.
        /// </summary>
        public static IEnumerable<AutomataMensajeria> GetMensajeria()
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingJalnelia = context.SettingsJalnelia.FirstOrDefault();
                    if (settingJalnelia != null)
                    {
                        string connectionString = $"Data Source={settingJalnelia.Servidor};Initial Catalog={settingJalnelia.Database};User ID={settingJalnelia.Username};Password={settingJalnelia.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionString))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // The aliases, such as Id, OrdenId and PlantillaCodigo, are the
                                // column names that the DataTableToList transform receives.
                                command.CommandText = @"SELECT 
	                                            Am.amId AS Id
	                                            , AM.amIdOrden AS OrdenId
	                                            , AM.amIdImei AS ImeiId
	                                            , PAM.pamCodigo AS PlantillaCodigo
	                                            , PAM.pamTipo AS PlantillaTipo
	                                            , AM.amFecha AS Fecha
	                                            , AM.amFechaEnvio AS FechaEnvio
	                                            , AM.amEnviado AS Enviado
	                                            , AM.amFechaError AS FechaError
	                                            , AM.amIntentos AS Intentos
	                                            , AM.amResponse AS Response
                                                , CLI.nombre_cliente AS NombreCliente
                                                , CLI.correo_electronico AS Email
                                            FROM AutomataMensajeria AM WITH(NOLOCK)
	                                            INNER JOIN PlantillaAutomataMensajeria PAM WITH(NOLOCK) ON PAM.pamId = AM.amPamId
                                                INNER JOIN IMEI I WITH(NOLOCK) ON I.id_imei = AM.amIdImei
                                                LEFT JOIN Cliente CLI WITH(NOLOCK) ON CLI.id_cliente = I.id_cliente";
                                command.CommandType = System.Data.CommandType.Text;
                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    using (DataTable dataTable = new DataTable())
                                    {
                                        // The connection is already open, so Fill reuses it and
                                        // buffers the whole result in the DataTable before the
                                        // conversion.
                                        adapter.Fill(dataTable);
                                        return new DataTableToList().Transform<AutomataMensajeria>(dataTable);
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
                return Array.Empty<AutomataMensajeria>();
            }
        }

        /// <summary>
        /// Sets the message with the given Id to unsent, with no send date and zero attempts, while
        /// amFechaError and amResponse keep their values. Returns true when a row was updated and
        /// false when no message has that Id.
        /// </summary>
        public static bool ResetMensaje(AutomataMensajeria mensaje)
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingJalnelia = context.SettingsJalnelia.FirstOrDefault();
                    if (settingJalnelia != null)
                    {
                        string connectionString = $"Data Source={settingJalnelia.Servidor};Initial Catalog={settingJalnelia.Database};User ID={settingJalnelia.Username};Password={settingJalnelia.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionString))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                command.CommandText = @"UPDATE AutomataMensajeria set amEnviado = 0, amFechaEnvio = NULL, amIntentos = 0 WHERE amId = @Id";
                                command.CommandType = System.Data.CommandType.Text;
                                command.Parameters.AddWithValue("@Id", mensaje.Id);
                                // ExecuteNonQuery returns the number of affected rows, so one
                                // matching amId gives 1 and true, and no match gives 0 and false.
                                return command.ExecuteNonQuery() > 0;
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
                }
                // The default for bool is false.
                return default;
            }
        }

    }
}
