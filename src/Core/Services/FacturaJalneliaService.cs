/*
 * Reads and writes invoice records in a SQL Server database whose connection details come from the
 * first SettingsJalnelia row of the application context. GetAll loads every invoice header, newest
 * Fecha first, and converts it to FacturaModel objects. Save writes a header, its lines and
 * optional links to service orders and quotations inside one transaction on one shared command.
 * Each step runs only if the previous one affected rows. Both methods throw when no settings row
 * exists.
 */
using System.Text;
using System.Data;
using System.Data.SqlClient;

using ElroVan.Core.Data;
using ElroVan.Models;
using ElroVan.Core.Functions;
using ElroVan.Core.Connections;

namespace ElroVan.Core.Services;

class FacturaJalneliaService 
{
    /// <summary>
    /// Returns all invoice headers, opening a new connection on each call and disposing it when the
    /// method returns.
    /// </summary>
    public static IEnumerable<FacturaModel> GetAll()
    {
        using (ApplicationContext dbContext = new ApplicationContext())
        {
            if (dbContext != null)
            {
                var settingsJalnelia = dbContext.SettingsJalnelia.FirstOrDefault();
                
                if (settingsJalnelia != null)
                {
                    // Connection details are read from the first SettingsJalnelia row on each
                    // call, so a change to that row takes effect on the next call without a
                    // restart.
                    using var sqlConnection = new SqlDataConnection($"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}");

                    sqlConnection.OpenConnection();
                    // WITH(NOLOCK) reads without taking shared locks, so rows from uncommitted
                    // transactions can appear in the result, such as a Save still in progress.
                    var query = "SELECT * FROM FacturaJalnelia WITH(NOLOCK) ORDER BY Fecha DESC";

                    using var cmd = sqlConnection.CreateCommand();

                    cmd.CommandText = query;
                    cmd.CommandType = CommandType.Text;

                    using SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    using DataTable table = new DataTable();

                    // Fill loads the whole result set into memory before any conversion, so cost
                    // and memory grow with the size of the table.
                    adapter.Fill(table);

                    var datatotable = new DataTableToList();
                    
                    // The filled table is handed to DataTableToList, and the FacturaModel list it
                    // produces is what the caller receives.
                    return datatotable.Transform<FacturaModel>(table);
                }

                // A configured database context without a SettingsJalnelia row is an error, not an
                // empty result.
                throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }

            return new List<FacturaModel>();
        }
    }

    /// <summary>
    /// Returns true only when every step that ran affected at least one row and the transaction was
    /// committed. It returns false after a rollback when a step affected no rows, and rethrows any
    /// exception after rolling back.
    /// </summary>
    public static async Task<bool> Save(FacturaModel factura)
    {
        bool response = false;
        using (ApplicationContext dbContext = new ApplicationContext())
        {
            if (dbContext != null)
            {
                var settingsJalnelia = dbContext.SettingsJalnelia.FirstOrDefault();
                // The authenticated user may be null; link rows then record the fixed user name
                // "jalnelia" instead.
                UsuarioJalneliaModel? usuarioNube = AplicacionUserService.Instance.GetAuthenticatedUser();

                if (settingsJalnelia != null)
                {
                    using var sqlConnection = new SqlDataConnection($"Data Source={settingsJalnelia.Servidor};Initial Catalog={settingsJalnelia.Database};User ID={settingsJalnelia.Username};Password={settingsJalnelia.Password}");
                    
                    sqlConnection.OpenConnection();
                    // Every statement below goes through this one command, which is enlisted in
                    // the transaction. For that reason the parameter collection is cleared and
                    // refilled before each statement.
                    using var sqlTransaction = sqlConnection.GetConnection().BeginTransaction();

                    using var cmd = sqlConnection.CreateCommand();
                    cmd.Transaction = sqlTransaction;

                    cmd.CommandType = CommandType.Text;

                    try
                    {
                        string query = @"INSERT INTO FacturaJalnelia (Factura, Fecha, Cliente, CondicionPago, Observaciones, Consecutivo, SubTotal, Iva, TotalFactura, Usuario)
                                        VALUES (@FACTURA, @FECHA, @CLIENTE, @CONDICION_PAGO, @OBSERVACIONES, @CONSECUTIVO, @SUBTOTAL, @IVA, @TOTAL_FACTURA, @USUARIO);";

                        cmd.CommandText = query;
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@FACTURA", factura.Factura);
                        cmd.Parameters.AddWithValue("@FECHA", factura.Fecha);
                        cmd.Parameters.AddWithValue("@TOTAL_FACTURA", factura.TotalFactura);
                        cmd.Parameters.AddWithValue("@SUBTOTAL", factura.SubTotal);
                        cmd.Parameters.AddWithValue("@USUARIO", factura.Usuario);
                        cmd.Parameters.AddWithValue("@CONDICION_PAGO", factura.CondicionPago);
                        cmd.Parameters.AddWithValue("@CONSECUTIVO", factura.Consecutivo);
                        cmd.Parameters.AddWithValue("@IVA", factura.Iva);
                        cmd.Parameters.AddWithValue("@CLIENTE", factura.Cliente);
                        // Observaciones is always stored as NULL, whatever the model holds.
                        cmd.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);

                        // If the header insert affects no rows, response stays false. The lines
                        // and links are then skipped and the transaction is rolled back.
                        response = (await cmd.ExecuteNonQueryAsync()) > 0;

                        if (response)
                        {
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@USUARIO", factura.Usuario);
                            cmd.Parameters.AddWithValue("@FECHA", factura.Fecha);
                            cmd.Parameters.AddWithValue("@FACTURA", factura.Factura);
                            cmd.Parameters.AddWithValue("@ORDENESSERVICIOS", factura.OrdenesServicios);

                            // With a null or empty Lineas list, response keeps the header's true
                            // result and the invoice is saved as a header only.
                            if (factura.Lineas != null && factura.Lineas.Any())
                            {
                                var insertLines = new StringBuilder();

                                for (var i = 0; i < factura.Lineas.Count; i++)
                                {
                                    // Linea is the zero-based loop index written as a literal. For
                                    // two lines the batch holds two INSERTs with Linea 0 and 1 and
                                    // parameters @ARTICULO_0 and @ARTICULO_1, all sharing the
                                    // single @FACTURA value.
                                    insertLines.AppendLine($@"INSERT INTO FacturaLineaJalnelia (Factura, Linea, Articulo, Descripcion, Cantidad, PrecioUnitario, Bodega, CuentaContable, CentroCosto, Iva)
                                                     VALUES (@FACTURA, {i}, @ARTICULO_{i}, @DESCRIPCION_{i}, @CANTIDAD_{i}, @PRECIO_UNITARIO_{i}, @BODEGA_{i}, @CUENTA_CONTABLE_{i}, @CENTRO_COSTO_{i}, @IVA_{i});");

                                    cmd.Parameters.AddWithValue($"@BODEGA_{i}", factura.Lineas[i].Bodega);
                                    cmd.Parameters.AddWithValue($"@CANTIDAD_{i}", factura.Lineas[i].Cantidad);
                                    cmd.Parameters.AddWithValue($"@PRECIO_UNITARIO_{i}", factura.Lineas[i].PrecioUnitario);
                                    // A null or empty Descripcion, CentroCosto or CuentaContable
                                    // is stored as SQL NULL rather than as an empty string.
                                    cmd.Parameters.AddWithValue($"@DESCRIPCION_{i}", !string.IsNullOrEmpty(factura.Lineas[i].Descripcion) ? factura.Lineas[i].Descripcion : DBNull.Value);
                                    cmd.Parameters.AddWithValue($"@CENTRO_COSTO_{i}", !string.IsNullOrEmpty(factura.Lineas[i].CentroCosto) ? factura.Lineas[i].CentroCosto : DBNull.Value);
                                    cmd.Parameters.AddWithValue($"@CUENTA_CONTABLE_{i}", !string.IsNullOrEmpty(factura.Lineas[i].CuentaContable) ? factura.Lineas[i].CuentaContable : DBNull.Value);
                                    cmd.Parameters.AddWithValue($"@IVA_{i}", factura.Lineas[i].Iva);
                                    cmd.Parameters.AddWithValue($"@ARTICULO_{i}", factura.Lineas[i].Articulo);
                                }

                                cmd.CommandText = $"{insertLines}";

                                // The whole batch runs in one round trip. ExecuteNonQuery returns
                                // the rows affected across all its statements, so any positive
                                // total counts as success.
                                response = cmd.ExecuteNonQuery() > 0;
                            }
                        }

                        if (!string.IsNullOrEmpty(factura.OrdenesServicios))
                        {
                            // "12,15" becomes [12, 15]. A piece that int.Parse cannot read, such
                            // as the empty piece in "12,,15", throws FormatException, and the
                            // catch turns that into a rollback and rethrow. This parse runs even
                            // when response is already false.
                            int[] ordenesServicios = factura.OrdenesServicios?.Split(",").Select(int.Parse).ToArray() ?? Array.Empty<int>();

                            if (response && ordenesServicios.Any())
                            {
                                cmd.Parameters.Clear();

                                cmd.Parameters.AddWithValue("@FACTURA", factura.Factura);
                                cmd.Parameters.AddWithValue("@USUARIO", usuarioNube?.Username ?? "jalnelia");

                                // The parsed integers are joined into the IN list, so only integer
                                // text reaches the SQL. One link row is inserted per matching IMEI
                                // row: an order with several IMEI rows gets several links, and an
                                // order with no IMEI row gets none.
                                cmd.CommandText = $@"INSERT INTO FacturaJalneliaXOrden (Factura, Orden, Usuario)
                                                    SELECT
	                                                    @FACTURA
	                                                    , I.id_orden
	                                                    , @USUARIO
                                                    FROM IMEI I WITH(NOLOCK)
                                                    WHERE I.id_orden IN ({string.Join(",", ordenesServicios)})";

                                // If none of the listed orders match an IMEI row, response becomes
                                // false and the whole invoice, header and lines included, is
                                // rolled back.
                                response = cmd.ExecuteNonQuery() > 0;
                            }
                        }

                        if (!string.IsNullOrEmpty(factura.CotizacionNumeros))
                        {
                            // Parsed with the same rules as the service orders, so malformed text
                            // throws here too.
                            int[] cotizacionNumeros = factura.CotizacionNumeros?.Split(",").Select(int.Parse).ToArray() ?? Array.Empty<int>();

                            if (response && cotizacionNumeros.Any())
                            {
                                cmd.Parameters.Clear();

                                cmd.Parameters.AddWithValue("@FACTURA", factura.Factura);
                                cmd.Parameters.AddWithValue("@USUARIO", usuarioNube?.Username ?? "jalnelia");

                                // Quotations are matched by Numero but linked by CotizacionId. A
                                // number with no CotizacionJalnelia row is silently skipped, and
                                // zero matches overall set response false.
                                cmd.CommandText = $@"INSERT INTO FacturaJalneliaXCotizacion (Factura, Cotizacion, Usuario)
                                                    SELECT
	                                                    @FACTURA
	                                                    , CM.CotizacionId
	                                                    , @USUARIO
                                                    FROM CotizacionJalnelia CM WITH(NOLOCK)
                                                    WHERE CM.Numero IN ({string.Join(",", cotizacionNumeros)})";

                                response = cmd.ExecuteNonQuery() > 0;
                            }
                        }

                        // Commit happens only here, so the header, lines and links are saved
                        // together or not at all.
                        if (response)
                            sqlTransaction.Commit();
                        else
                            sqlTransaction.Rollback();
                    }
                    catch
                    {
                        // Rollback undoes every statement already run before the exception is
                        // rethrown to the caller.
                        sqlTransaction.Rollback();
                        throw;
                    }
                }
                else
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }
        }

        return response;
    }

}
