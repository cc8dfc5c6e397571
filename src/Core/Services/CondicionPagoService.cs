/*
 * Lists the payment conditions from the accounting database, using the connection details and
 * schema in the first SettingsSoftland row of ApplicationContext. GetAll opens a connection from
 * those settings and runs one query ordered by condition code. It fills a DataTable and maps each
 * row into CondicionPagoSoftlandModel through DataTableToList.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ElroVan.Core.Services
{
    class CondicionPagoService
    {
        public static IEnumerable<CondicionPagoSoftlandModel> GetAll()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                if (context != null)
                {
                    // Only the first settings row is read. Its absence is reported by throwing,
                    // not by an empty list.
                    SettingsSoftland settingsSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingsSoftland != null)
                    {
                        using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settingsSoftland.Servidor};Initial Catalog={settingsSoftland.Database};User ID={settingsSoftland.Username};Password={settingsSoftland.Password}"))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // The schema name is put into the SQL text from settings. The
                                // aliases give the column names of the filled table. Unlike the
                                // customer query, no active flag is filtered, so every row in
                                // CONDICION_PAGO is returned.
                                command.CommandText = $@"SELECT 
	                                            CP.CONDICION_PAGO CondicionPago
	                                            , CP.DESCRIPCION Descripcion
                                                , CP.DIAS_NETO DiasNeto
                                            FROM {settingsSoftland.Esquema}.CONDICION_PAGO CP WITH(NOLOCK)
                                            ORDER BY CP.CONDICION_PAGO";
                                command.CommandType = CommandType.Text;

                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    using (DataTable table = new DataTable())
                                    {
                                        adapter.Fill(table);
                                        // The table is converted before the usings end, because
                                        // the table, adapter, command and connection are all
                                        // disposed when this return leaves their blocks.
                                        return new DataTableToList().Transform<CondicionPagoSoftlandModel>(table);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new System.Exception("Parametros de configuracion SOFTLAND no estan definidos");
                    }
                }
                else
                {
                    // This branch gives the caller an empty list instead of an exception.
                    return new List<CondicionPagoSoftlandModel>();
                }
            }
        }
    }
}
