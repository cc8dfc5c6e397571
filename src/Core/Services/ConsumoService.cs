/*
 * Reads and writes JALNELIA consumptions and transfers. Every method goes through Conectar, which
 * takes the first SettingsJalnelia row from the local store and opens a new SQL connection. It
 * also uses Comando, which builds a text command whose null parameters go out as NULL. Queries
 * then go through Consultar, which fills a DataTable and maps it by column name. The readers run
 * inside Task.Run, while Delete and both Aplicar methods block the calling thread. An order leaves
 * the pending list once an Aplicar method writes its rows, and Delete puts a consumption's order
 * back on it.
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
    /// Consumptions and transfers recorded in JALNELIA. Sending an order writes one Consumo (with a
    /// ConsumoDetalle row per requisition line) or one Traslado per conjunto of its lines of that
    /// kind, as PENDIENTE; the Softland application later fills NumeroAplicacion and Estado.
    /// </summary>
    internal class ConsumoService
    {
        /// <summary>
        /// The cast hands the id over as text, not as a Guid, which Convert.ChangeType in
        /// DataTableToList could copy only into a Guid property. The text stops after FROM so that
        /// callers can append their own WHERE and ORDER BY.
        /// </summary>
        private const string SelectConsumos = @"SELECT CAST(ConsumoId AS VARCHAR(36)) ConsumoId, Orden, FchAplicacion, Cantidad, NumeroAplicacion
                                                , Estado, UsuarioAplicacion, Tecnico, Conjunto
                                            FROM Consumo WITH(NOLOCK)";

        public static Task<IEnumerable<ConsumosModel>> GetConsumos()
        {
            // Newest first, while GetConsumosByFechas sorts oldest first.
            return Task.Run(() => Consultar<ConsumosModel>($"{SelectConsumos} ORDER BY FchAplicacion DESC"));
        }

        /// <summary>
        /// Both days are included, whatever their time of day.
        /// </summary>
        public static Task<IEnumerable<ConsumosModel>> GetConsumosByFechas(DateTime inicio, DateTime final)
        {
            // Casting FchAplicacion to date drops the time, so a row at 23:30 on the final day
            // still matches. An inicio later than final returns nothing.
            return Task.Run(() => Consultar<ConsumosModel>($"{SelectConsumos} WHERE CAST(FchAplicacion AS date) BETWEEN @INICIO AND @FINAL ORDER BY FchAplicacion",
                ("@INICIO", inicio.Date), ("@FINAL", final.Date)));
        }

        public static Task<IEnumerable<RequisicionJalneliaModel>> GetConsumoDetalle(string consumoId)
        {
            // SelectRequisiciones has to expose Requisicion as R and end where a JOIN can follow,
            // because the appended text refers to R.id_requisicion.
            return Task.Run(() => Consultar<RequisicionJalneliaModel>($@"{RequisicionService.SelectRequisiciones}
                                                INNER JOIN ConsumoDetalle CD WITH(NOLOCK) ON CD.IdRequisicion = R.id_requisicion
                                            WHERE CD.ConsumoId = @CONSUMOID ORDER BY R.id_requisicion", ("@CONSUMOID", consumoId)));
        }

        /// <summary>
        /// Removes the consumption of the order in that conjunto (a null conjunto matches a null
        /// one) with its detail, so the order is pending again.
        /// </summary>
        public static int Delete(int orden, string? conjunto)
        {
            using SqlDataConnection connection = Conectar(out _);
            using SqlCommand command = Comando(connection, @"DELETE CD FROM ConsumoDetalle CD
                                                INNER JOIN Consumo C ON C.ConsumoId = CD.ConsumoId
                                            WHERE C.Orden = @ORDEN AND ISNULL(C.Conjunto, '') = ISNULL(@CONJUNTO, '');
                                            DELETE FROM Consumo WHERE Orden = @ORDEN AND ISNULL(Conjunto, '') = ISNULL(@CONJUNTO, '');",
                ("@ORDEN", orden), ("@CONJUNTO", conjunto));
            // ISNULL makes a null conjunto and an empty one match each other. Detail rows are
            // removed first, while the join to Consumo can still find them. The count adds up both
            // statements, so a consumption with three lines returns 4.
            return command.ExecuteNonQuery();
        }

        public static Task<IEnumerable<TrasladoModel>> GetTraslados()
        {
            // Transfers are also newest first and carry BodegaDestino as well.
            return Task.Run(() => Consultar<TrasladoModel>(@"SELECT CAST(TrasladoId AS VARCHAR(36)) TrasladoId, Orden, FechaAplicacion, Cantidad, NumeroAplicacion
                                                , Estado, UsuarioAplicacion, Tecnico, Conjunto, BodegaDestino
                                            FROM Traslado WITH(NOLOCK) ORDER BY FechaAplicacion DESC"));
        }

        /// <summary>
        /// Orders with requisition lines of kind opcion ("C" or "T") and no consumption (or
        /// transfer) recorded yet.
        /// </summary>
        public static Task<IEnumerable<OrdenServicioJalneliaModel>> GetOrdenesPendientes(string opcion)
        {
            // Each @OPCION test switches off the subquery for the other kind, so only the matching
            // table excludes an order. For example, an order with a Consumo row drops out of the
            // "C" list but still shows under "T" while it has "T" lines and no Traslado. Any other
            // opcion checks neither table. MAX picks one technician when the lines name several,
            // and NumeroRequisiciones counts the lines of that kind.
            return Task.Run(() => Consultar<OrdenServicioJalneliaModel>(@"SELECT R.id_orden OrdenServicio
                                                , MAX(R.tecnico) Tecnico
                                                , COUNT(R.id_requisicion) NumeroRequisiciones
                                            FROM Requisicion R WITH(NOLOCK)
                                            WHERE R.tipo = @OPCION
                                                AND NOT EXISTS (SELECT 1 FROM Consumo C WITH(NOLOCK) WHERE @OPCION = 'C' AND C.Orden = R.id_orden)
                                                AND NOT EXISTS (SELECT 1 FROM Traslado T WITH(NOLOCK) WHERE @OPCION = 'T' AND T.Orden = R.id_orden)
                                            GROUP BY R.id_orden
                                            ORDER BY R.id_orden", ("@OPCION", opcion)));
        }

        /// <summary>
        /// Records the consumption of the order's "C" lines under the configured UsuarioConsumos.
        /// Returns the rows written, 0 when the order has no such lines.
        /// </summary>
        public static int AplicarConsumo(OrdenServicioJalneliaModel orden)
        {
            using SqlDataConnection connection = Conectar(out SettingsJalnelia settings);
            using SqlCommand command = Comando(connection, @"SET XACT_ABORT ON;
                                            BEGIN TRANSACTION;
                                            DECLARE @CONSUMOS TABLE (ConsumoId VARCHAR(36), Conjunto VARCHAR(50));

                                            INSERT INTO Consumo (ConsumoId, Orden, FchAplicacion, Cantidad, Estado, UsuarioAplicacion, Tecnico, Conjunto)
                                            OUTPUT inserted.ConsumoId, inserted.Conjunto INTO @CONSUMOS
                                            SELECT CAST(NEWID() AS VARCHAR(36)), @ORDEN, GETDATE(), SUM(R.cantidad), 'PENDIENTE', @USUARIO, @TECNICO, R.conjunto
                                            FROM Requisicion R WITH(NOLOCK)
                                            WHERE R.id_orden = @ORDEN AND R.tipo = 'C'
                                            GROUP BY R.conjunto;

                                            INSERT INTO ConsumoDetalle (ConsumoId, IdRequisicion)
                                            SELECT C.ConsumoId, R.id_requisicion
                                            FROM Requisicion R WITH(NOLOCK)
                                                INNER JOIN @CONSUMOS C ON ISNULL(C.Conjunto, '') = ISNULL(R.conjunto, '')
                                            WHERE R.id_orden = @ORDEN AND R.tipo = 'C';
                                            COMMIT TRANSACTION;",
                ("@ORDEN", orden.OrdenServicio), ("@USUARIO", settings.UsuarioConsumos), ("@TECNICO", orden.Tecnico));
            // XACT_ABORT rolls the whole batch back on any runtime error, so no Consumo is left
            // without its detail. One Consumo is written per conjunto with the summed quantity.
            // OUTPUT keeps each new id with its conjunto so the second insert can attach every
            // line to the right one, matching null to null. Three lines in two conjuntos return 2
            // + 3 = 5.
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Records the transfer of the order's "T" lines to BodegaTrasladoDefecto, when
        /// GenerarTraslados is set. Returns the rows written.
        /// </summary>
        public static int AplicarTraslado(OrdenServicioJalneliaModel orden)
        {
            using SqlDataConnection connection = Conectar(out SettingsJalnelia settings);
            // Checked before any write, on the settings row Conectar just read. When this throws,
            // the using still disposes the open connection.
            if (!settings.GenerarTraslados)
                throw new Exception("LA GENERACION DE TRASLADOS NO ESTA HABILITADA EN LA CONFIGURACION");

            using SqlCommand command = Comando(connection, @"INSERT INTO Traslado (TrasladoId, Orden, FechaAplicacion, Cantidad, Estado, UsuarioAplicacion, Tecnico, Conjunto, BodegaDestino)
                                            SELECT CAST(NEWID() AS VARCHAR(36)), @ORDEN, GETDATE(), SUM(R.cantidad), 'PENDIENTE', @USUARIO, @TECNICO, R.conjunto, @BODEGA
                                            FROM Requisicion R WITH(NOLOCK)
                                            WHERE R.id_orden = @ORDEN AND R.tipo = 'T'
                                            GROUP BY R.conjunto;",
                ("@ORDEN", orden.OrdenServicio), ("@USUARIO", settings.UsuarioConsumos), ("@TECNICO", orden.Tecnico), ("@BODEGA", settings.BodegaTrasladoDefecto));
            // Writes one Traslado per conjunto with the summed quantity and no detail rows, so the
            // count equals the number of conjuntos.
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// The local context is disposed before the SQL connection opens. The settings come back
        /// through out so callers can use UsuarioConsumos and the transfer defaults. The caller
        /// owns the returned open connection and must dispose it.
        /// </summary>
        private static SqlDataConnection Conectar(out SettingsJalnelia settings)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                settings = context.SettingsJalnelia.FirstOrDefault()
                    ?? throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }

            SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}");
            connection.OpenConnection();
            return connection;
        }

        /// <summary>
        /// Null values go to SQL as NULL.
        /// </summary>
        private static SqlCommand Comando(SqlDataConnection connection, string sql, params (string Nombre, object? Valor)[] parametros)
        {
            SqlCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            foreach (var (nombre, valor) in parametros)
                command.Parameters.AddWithValue(nombre, valor ?? DBNull.Value);
            return command;
        }

        private static IEnumerable<T> Consultar<T>(string sql, params (string Nombre, object? Valor)[] parametros) where T : new()
        {
            // Transform returns a filled List, so the results stay usable after the table,
            // adapter, command and connection are disposed here.
            using (SqlDataConnection connection = Conectar(out _))
            using (SqlCommand command = Comando(connection, sql, parametros))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            using (DataTable table = new DataTable())
            {
                adapter.Fill(table);
                return new DataTableToList().Transform<T>(table);
            }
        }
    }
}
