/*
 * Reads active customers from the accounting database, whose server, database, credentials and
 * schema come from the first SettingsSoftland row in ApplicationContext. GetAll builds a SQL
 * Server connection string from those settings and runs a query against the configured schema. It
 * fills a DataTable and converts it to models through DataTableToList. FindByClienteId skips the
 * settings lookup: it passes a parameterized query to SoftlandDatabaseManagerAsync and returns its
 * single result.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    class ClienteSoftlandService
    {
        public static IEnumerable<ClienteSoftlandModel> GetAll()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                if (context != null)
                {
                    // Only the first settings row is used. With no row, the method throws below
                    // instead of returning an empty list.
                    SettingsSoftland settingsSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingsSoftland != null)
                    {
                        using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settingsSoftland.Servidor};Initial Catalog={settingsSoftland.Database};User ID={settingsSoftland.Username};Password={settingsSoftland.Password}"))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // The schema name is placed into the SQL text, so it cannot be a
                                // parameter. The aliases are the column names of the filled table.
                                // NOMBRE is trimmed on both sides in both the select and the sort,
                                // so " Ana" sorts and returns as "Ana". WITH(NOLOCK) reads without
                                // waiting on locks held by other sessions.
                                command.CommandText = $@"SELECT 
	                                            CLI.CLIENTE Cliente
	                                            , RTRIM(LTRIM(CLI.NOMBRE)) Nombre
	                                            , CLI.CONTRIBUYENTE Contribuyente
	                                            , CLI.CONDICION_PAGO CondicionPago
                                                , CLI.SUBTIPODOC SubTipoDoc
                                            FROM {settingsSoftland.Esquema}.CLIENTE CLI WITH(NOLOCK)
                                            WHERE ACTIVO = 'S'
                                            ORDER BY RTRIM(LTRIM(CLI.NOMBRE))";
                                command.CommandType = CommandType.Text;

                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    using (DataTable table = new DataTable())
                                    {
                                        adapter.Fill(table);
                                        // Returning from inside the nested usings disposes the
                                        // table, adapter, command, connection and context once
                                        // Transform has produced its result.
                                        return new DataTableToList().Transform<ClienteSoftlandModel>(table);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Missing settings surface as a general Exception, not an empty result.
                        throw new System.Exception("Parametros de configuracion SOFTLAND no estan definidos");
                    }
                }
                else
                {
                    return new List<ClienteSoftlandModel>();
                }
            }
        }

        /// <summary>
        /// Unlike GetAll, NOMBRE is not trimmed here. The query text keeps a {0} placeholder before
        /// CLIENTE and is handed to the manager as it is.
        /// </summary>
        public static async Task<ClienteSoftlandModel> FindByClienteId(string clienteId)
        {
            string sql = @"SELECT 
	                             C.CLIENTE Cliente
	                             , C.NOMBRE Nombre
	                             , C.CONTRIBUYENTE Contribuyente
	                             , C.CONDICION_PAGO CondicionPago
	                             , C.SUBTIPODOC SubTipoDoc
                             FROM {0}.CLIENTE C WITH(NOLOCK)
                             WHERE C.ACTIVO = 'S'
	                             AND C.CLIENTE = @CLIENTE";

            var databaseManager = new SoftlandDatabaseManagerAsync();
            // The customer id goes in as the @CLIENTE parameter, and a customer must also have
            // ACTIVO = 'S' to match.
            return await databaseManager.GetSingleDataAsync<ClienteSoftlandModel>(sql, new Dictionary<string, object>() { { "@CLIENTE", clienteId } });
        }
    }
}
