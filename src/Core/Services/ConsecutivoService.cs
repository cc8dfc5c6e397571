/*
 * Gets the next value of a string sequence code from a stored procedure in the schema named by the
 * first SettingsSoftland row. GetSiguienteConsecutivo passes the current code and its length, and
 * reads the procedure's return value. It gives back null either when that value is not a string or
 * when the context branch is not taken. Missing settings raise an Exception.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    class ConsecutivoService
    {
        public static async Task<string> GetSiguienteConsecutivo(string consecutivo)
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    string result = null;
                    var settingsSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingsSoftland != null)
                    {
                        using (var connection = new SqlDataConnection($"Data Source={settingsSoftland.Servidor};Initial Catalog={settingsSoftland.Database};User ID={settingsSoftland.Username};Password={settingsSoftland.Password}"))
                        {
                            connection.OpenConnection();
                            using (var command = connection.CreateCommand())
                            {
                                // The procedure name is built from the configured schema, for
                                // example "<Esquema>.NextStrCodigo".
                                command.CommandText = $"{settingsSoftland.Esquema}.NextStrCodigo";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.AddWithValue("@codigoActual", consecutivo);
                                // The current code's own length is the maximum length. For
                                // "A0009", @maximaLongitud is 5. A null consecutivo throws here on
                                // .Length before anything is sent.
                                command.Parameters.AddWithValue("@maximaLongitud", consecutivo.Length);
                                // The parameter direction is ReturnValue, so it receives the
                                // procedure's RETURN value, not an output parameter. The name
                                // @cons is not matched against the procedure.
                                var param = new SqlParameter("@cons", SqlDbType.VarChar)
                                {
                                    Direction = ParameterDirection.ReturnValue
                                };
                                command.Parameters.Add(param);
                                await command.ExecuteNonQueryAsync();
                                // as string yields null for any value that is not a string,
                                // including DBNull.
                                result = param.Value as string;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                    }

                    return result;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
