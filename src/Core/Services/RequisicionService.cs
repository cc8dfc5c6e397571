/*
 * Loads the requisition lines of one service order from the JALNELIA database and pairs them with
 * the order's header for the requisition sheet. GetExcelFormatRequisicion calls
 * RutaDetalleService.GetOrdenServicio for the header and then GetRequisiciones for the lines. Each
 * of those calls reads the first SettingsJalnelia row and opens its own connection.
 * GetRequisiciones appends its filter and ordering to the shared SelectRequisiciones text, so that
 * text must end with its last join.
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
    /// Reads the requisition lines of a service order from JALNELIA. Each Requisicion row holds
    /// in tipo how its parts leave: "C" by a consumption, "T" by a transfer.
    /// </summary>
    internal class RequisicionService
    {
        /// <summary>
        /// The lines with their order, article, technician, warehouse, state and warranty, and the
        /// device of the order (the first IMEI row, as BackOrderFacturacionService keeps one per
        /// order). Callers add their own WHERE over R.
        /// </summary>
        internal const string SelectRequisiciones = @"SELECT
                                                R.id_requisicion IdRequisicion
                                                , R.id_orden OrdenServicio
                                                , R.articulo Articulo
                                                , R.tecnico Tecnico
                                                , CAST(R.fecha AS datetime) Fecha
                                                , R.articulo Codigo
                                                , A.CodigoFabricante CodigoFabricante
                                                , A.Descripcion Descripcion
                                                , R.cantidad Cantidad
                                                , R.conjunto Conjunto
                                                , R.id_bodega IdBodega
                                                , B.codigo Bodega
                                                , R.id_estado IdEstado
                                                , E.nombre Estado
                                                , G.nombre Garantia
                                                , I.imei Imei
                                                , M.nombre Marca
                                                , MO.nombre Modelo
                                            FROM Requisicion R WITH(NOLOCK)
                                                LEFT JOIN Articulo A WITH(NOLOCK) ON A.Articulo = R.articulo
                                                LEFT JOIN Bodega B WITH(NOLOCK) ON B.id_bodega = R.id_bodega
                                                LEFT JOIN Estado E WITH(NOLOCK) ON E.id_estado = R.id_estado
                                                LEFT JOIN Garantia G WITH(NOLOCK) ON G.id_garantia = R.id_garantia
                                                LEFT JOIN (
                                                    SELECT I.*, ROW_NUMBER() OVER (PARTITION BY I.id_orden ORDER BY I.id_imei) RowNumber
                                                    FROM IMEI I WITH(NOLOCK)
                                                ) I ON I.id_orden = R.id_orden AND I.RowNumber = 1
                                                LEFT JOIN Marca M WITH(NOLOCK) ON M.id_marca = I.id_marca
                                                LEFT JOIN Modelo MO WITH(NOLOCK) ON MO.id_modelo = I.id_modelo";

        /// <summary>
        /// The order's lines of one kind, opcion "C" (consumo) or "T" (traslado).
        /// </summary>
        public static async Task<IEnumerable<RequisicionJalneliaModel>> GetRequisiciones(int orden, string opcion)
        {
            // The context is used only to read the connection settings, and it is disposed when
            // the method returns.
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                // With no settings row there is nothing to connect to, so the call fails before
                // any connection is attempted.
                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                // Connects with SQL Server authentication, using the stored user and password;
                // each field of the settings row goes into the connection string exactly as
                // stored.
                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // The WHERE goes right after the last LEFT JOIN of SelectRequisiciones,
                        // and ordering by id_requisicion keeps the sheet's line order stable. The
                        // IMEI subquery keeps only RowNumber 1 per order, so each line appears
                        // once. Example: if order 500 has IMEI rows 7 and 9, only row 7 is joined,
                        // where a plain join would double every line. An opcion value that no tipo
                        // holds yields no rows.
                        command.CommandText = $"{SelectRequisiciones} WHERE R.id_orden = @ORDEN AND R.tipo = @OPCION ORDER BY R.id_requisicion";
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@ORDEN", orden);
                        // AddWithValue sends the string as nvarchar, and the comparison with tipo
                        // follows that column's collation.
                        command.Parameters.AddWithValue("@OPCION", opcion);

                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        {
                            using (DataTable table = new DataTable())
                            {
                                // Fill leaves the already open connection open and reads the
                                // result synchronously into the table. The table's column names
                                // are the SELECT aliases, and those are what Transform receives.
                                adapter.Fill(table);
                                return new DataTableToList().Transform<RequisicionJalneliaModel>(table);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The service order and its lines of one kind, for the requisition sheet and the PDFs.
        /// </summary>
        public static async Task<RequisicionExcelModel> GetExcelFormatRequisicion(int orden, string opcion)
        {
            // The header and the lines are fetched one after the other. When GetOrdenServicio
            // finds no order, a model carrying only the order number is used, so the sheet can
            // still be built from the lines. ToList gives the model a list it can count and index.
            return new RequisicionExcelModel
            {
                OrdenServicio = await RutaDetalleService.GetOrdenServicio(orden) ?? new OrdenServicioJalneliaModel { OrdenServicio = orden },
                Requisiciones = (await GetRequisiciones(orden, opcion)).ToList()
            };
        }
    }
}
