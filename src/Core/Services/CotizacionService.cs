/*
 * Reads quotes, their lines and the latest diagnosis of a service order from JALNELIA, and
 * flattens quotes with their lines into export rows. The three readers block the calling thread.
 * Each takes the first SettingsJalnelia row from the local store, throws when it is missing, and
 * opens its own connection. Results are mapped by column name through DataTableToList, so
 * unmatched columns are ignored and properties without a column keep their defaults.
 * ToCotizacionesExcel works in memory on what GetCotizaciones and GetCotizacionLineas return.
 */
using System.Data;
using System.Data.SqlClient;
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// Has only static methods, and nothing is kept between calls.
    /// </summary>
    internal class CotizacionService
    {
        /// <summary>
        /// Lists every quote, newest first, mapped by column name onto CotizacionModel.
        /// </summary>
        public static IEnumerable<CotizacionModel> GetCotizaciones()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                // The ?? throw stops before any connection is attempted when the local store has
                // no JALNELIA settings.
                var settings = context.SettingsJalnelia.FirstOrDefault()
                    ?? throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // SELECT * leaves the mapping to column names, so a renamed column leaves
                        // its property at the default without any error.
                        command.CommandText = @"SELECT * FROM CotizacionJalnelia WITH(NOLOCK) ORDER BY Fecha DESC";
                        command.CommandType = CommandType.Text;

                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        using (DataTable table = new DataTable())
                        {
                            adapter.Fill(table);
                            // Transform returns a complete List, so the rows remain after the
                            // table and connection are disposed.
                            return new DataTableToList().Transform<CotizacionModel>(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the lines of every quote; CotizacionLineaJalnelia is to CotizacionJalnelia what
        /// FacturaLineaJalnelia is to FacturaJalnelia.
        /// </summary>
        public static IEnumerable<CotizacionLineaModel> GetCotizacionLineas()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault()
                    ?? throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // With no ORDER BY, lines come in the order the server returns them, and
                        // ToCotizacionesExcel keeps that order within each quote.
                        command.CommandText = @"SELECT * FROM CotizacionLineaJalnelia WITH(NOLOCK)";
                        command.CommandType = CommandType.Text;

                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        using (DataTable table = new DataTable())
                        {
                            adapter.Fill(table);
                            return new DataTableToList().Transform<CotizacionLineaModel>(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diagnosis and repair detail of the service order, from its latest IMEI row; null when the
        /// order has none.
        /// </summary>
        public static CotizacionDiagnosticos? GetDiagnosticos(int orden)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                var settings = context.SettingsJalnelia.FirstOrDefault()
                    ?? throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    connection.OpenConnection();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // The highest id_imei is taken as the latest IMEI row of the order.
                        command.CommandText = @"SELECT TOP 1
                                                I.diagnostico Diagnostico
                                                , I.detalle_reparacion DetalleReparacion
                                            FROM IMEI I WITH(NOLOCK)
                                            WHERE I.id_orden = @ORDEN
                                            ORDER BY I.id_imei DESC";
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@ORDEN", orden);

                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        using (DataTable table = new DataTable())
                        {
                            adapter.Fill(table);
                            // FirstOrDefault gives null when the order has no IMEI row. The
                            // Diagnostico and DetalleReparacion aliases must match the property
                            // names.
                            return new DataTableToList().Transform<CotizacionDiagnosticos>(table).FirstOrDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One export row per line of each listed quote, in list order, with the quote's header
        /// values repeated; lines of quotes not listed are left out.
        /// </summary>
        public static IEnumerable<CotizacionesExcelModel> ToCotizacionesExcel(IEnumerable<CotizacionModel> cotizaciones, IEnumerable<CotizacionLineaModel> lineas)
        {
            // A lookup returns an empty sequence for a key it lacks, so a quote without lines adds
            // no rows instead of failing. Quotes A with two lines, B with none and C with one give
            // three rows: A, A, C.
            var porCotizacion = lineas.ToLookup(l => l.CotizacionId);

            // A quote listed twice has its lines emitted twice. ToList builds the rows once, so
            // later enumeration does not rerun the projection.
            return cotizaciones.SelectMany(c => porCotizacion[c.CotizacionId].Select(l => new CotizacionesExcelModel
            {
                CotizacionId = c.CotizacionId,
                Fecha = c.Fecha,
                Orden = c.Orden,
                Cliente = c.Cliente,
                ListaPrecio = c.ListaPrecio,
                Articulo = l.Codigo,
                CodigoFabricante = l.CodFabricante,
                Descripcion = l.Descripcion,
                Cantidad = l.Cantidad,
                Precio = l.Precio,
                Porcentaje = l.Porcentaje,
                PrecioVenta = l.PrecioVenta,
                Subtotal = l.Subtotal
            })).ToList();
        }
    }
}
