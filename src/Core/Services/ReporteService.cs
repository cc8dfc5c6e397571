/*
 * Runs the report queries. Most go through GetJalneliaAsync, which connects to the server named by
 * the first SettingsJalnelia row, binds every dictionary entry as a parameter and turns the loaded
 * table into model objects. The two stock reports hand their SQL, with the schema left as {0}, and
 * their parameters to SoftlandDatabaseManagerAsync. Filtering methods first build a parameter
 * dictionary: Fechas holds the date pair, Filtro adds numbered IN-list parameters and returns the
 * SQL fragment that names them, and the fragment is spliced into the query text. Dates lose their
 * time part, and the upper bound is made exclusive of the following day.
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
    /// Queries of the report windows: the Softland stock reports take the schema through {0}, the
    /// others read JALNELIA. Every value travels as a parameter.
    /// </summary>
    internal class ReporteService
    {
        /// <summary>
        /// One row per IMEI row of the orders whose entry date (or repair date, with cambioFecha)
        /// falls in the range; a null inicio leaves the range open. An empty filter list does not
        /// filter.
        /// </summary>
        public static async Task<IEnumerable<ReporteSabanaModel>> GetReporteSabana(DateTime? inicio, DateTime final, IEnumerable<ResponsableGarantiaJalnelia> responsables, IEnumerable<MarcaModel> marcas, IEnumerable<EstadoModel> estados, IEnumerable<RazonModel> razones, bool cambioFecha)
        {
            // Repair date is compared as stored, while the entry date is cast to datetime first.
            // The same expression is used for both bounds of the WHERE clause.
            string fecha = cambioFecha ? "I.fecha_reparacion" : "CAST(I.fecha AS datetime)";
            // Only inicio can be null, because final is required, so the upper bound always
            // applies. A final of the 15th at 14:30 becomes the 15th at midnight, and the query's
            // < DATEADD(DAY, 1, …) then takes in the whole of the 15th.
            var parametros = new Dictionary<string, object>
            {
                { "@FechaInicio", (object?)inicio?.Date ?? DBNull.Value },
                { "@FechaFinal", final.Date }
            };
            // Every Filtro call adds to the same dictionary under its own prefix, so names cannot
            // collide. For example, brands 3 and 7 add @MARCA0=3 and @MARCA1=7 and give " AND
            // I.id_marca IN (@MARCA0, @MARCA1)". An empty list adds nothing.
            string filtros = Filtro(parametros, "I.id_responsable", "@RESPONSABLE", responsables.Select(x => x.IdResponsable))
                + Filtro(parametros, "I.id_marca", "@MARCA", marcas.Select(x => x.IdMarca))
                + Filtro(parametros, "I.id_estado", "@ESTADO", estados.Select(x => x.IdEstado))
                + Filtro(parametros, "I.id_razon", "@RAZON", razones.Select(x => x.IdRazon));

            // Only the fixed date expression and the generated parameter names enter the SQL text.
            // The inner join to Orden drops IMEI rows without an order, while the left joins give
            // null names for missing lookups. Dias counts days from entry to delivery, or to today
            // while fecha_entrega is null.
            return await GetJalneliaAsync<ReporteSabanaModel>($@"SELECT 
	                I.id_orden IdOrden
	                , MA.nombre Marca
	                , MO.nombre Modelo
	                , I.imei Imei
	                , OP.nombre NombreOperador
	                , I.imei2 Imei2
	                , I.color Color
	                , I.numero_serie NumeroSerie
	                , I.falla_cliente FallaCliente
	                , I.accesorio Accesorio
	                , I.estado_fisico EstadoFisico
	                , E.nombre Estado
	                , R.nombre Razon
	                , T.nombre Tecnico
	                , I.falla Falla
	                , I.presupuesto Presupuesto
	                , I.costo_mano_obra Costo
	                , I.costo_repuesto CostoRepuesto
	                , I.descripcion Descripcion
	                , CAST(I.fecha AS datetime) Fecha
	                , G.nombre Garantia
	                , RG.nombre ResponsableGarantia
	                , MO.gama Gama
	                , I.nivel Nivel
	                , I.cobro_garantia CobroGarantia
	                , I.diagnostico Diagnostico
	                , I.fecha_compra FechaCompra
	                , I.detalle_reparacion DetalleReparacion
	                , I.factura Factura
	                , I.estado_presupuesto EstadoPresupuesto
	                , I.detalle_llamada DetalleLlamada
	                , C.nombre_cliente Cliente
	                , CP.nombre_cliente ClientePadre
	                , C.numero_contacto NumeroContacto
	                , C.correo_electronico CorreoElectronico
	                , C.direccion Direccion
	                , C.tipo_documento TipoDocumento
	                , C.documento Documento
	                , O.orden_manual OrdenManual
	                , O.orden_crm OrdenCrm
	                , O.orden_compra_crm OrdenCompraCrm
	                , I.fecha_reparacion FechaReparacion
	                , I.fecha_entrega FechaEntregaImei
	                , I.estado_entrega EstadoEntrega
	                , I.numero_factura NumeroFactura
	                , I.valor_facturado ValorFacturado
	                , DATEDIFF(DAY, CAST(I.fecha AS datetime), ISNULL(I.fecha_entrega, GETDATE())) Dias
	                , MO.tipo Tipo
	                , I.fecha_programada FechaProgramada
	                , I.recibido_por RecibidoPor
	                , C.pais Pais
	                , C.departamento Departamento
	                , C.municipio Municipio
	                , AG.nombre AgenciaEnvia
	                , I.nombre_courier NombreCourier
	                , TI.nombre TipoIngreso
	                , I.fecha_proxima_visita FechaProximaVisita
	                , CV.descripcion CanalVenta
                FROM IMEI I WITH(NOLOCK)
	                INNER JOIN Orden O WITH(NOLOCK) ON O.id_orden = I.id_orden
	                LEFT JOIN Cliente C WITH(NOLOCK) ON C.id_cliente = I.id_cliente
	                LEFT JOIN Cliente CP WITH(NOLOCK) ON CP.id_cliente = C.id_cliente_padre
	                LEFT JOIN Marca MA WITH(NOLOCK) ON MA.id_marca = I.id_marca
	                LEFT JOIN Modelo MO WITH(NOLOCK) ON MO.id_modelo = I.id_modelo
	                LEFT JOIN Estado E WITH(NOLOCK) ON E.id_estado = I.id_estado
	                LEFT JOIN Razon R WITH(NOLOCK) ON R.id_razon = I.id_razon
	                LEFT JOIN Tecnico T WITH(NOLOCK) ON T.id_tecnico = I.id_tecnico
	                LEFT JOIN Garantia G WITH(NOLOCK) ON G.id_garantia = I.id_garantia
	                LEFT JOIN ResponsableGarantia RG WITH(NOLOCK) ON RG.id_responsable = I.id_responsable
	                LEFT JOIN Operador OP WITH(NOLOCK) ON OP.id_operador = I.id_operador
	                LEFT JOIN Agencia AG WITH(NOLOCK) ON AG.id_agencia = O.id_agencia
	                LEFT JOIN TipoIngreso TI WITH(NOLOCK) ON TI.id_tipo_ingreso = O.id_tipo_ingreso
	                LEFT JOIN CanalVenta CV WITH(NOLOCK) ON CV.id = O.id_canal_venta
                WHERE (@FechaInicio IS NULL OR {fecha} >= @FechaInicio)
	                AND {fecha} < DATEADD(DAY, 1, @FechaFinal){filtros}", parametros);
        }

        /// <summary>
        /// Stock of the warehouses in the XML &lt;ROOT&gt;&lt;Bodega Id="01"/&gt;…&lt;/ROOT&gt;, with the
        /// months since the last inventory transaction of each article in its warehouse. Alta and
        /// media rotation are the month ranges given; anything else is baja.
        /// </summary>
        public static async Task<IEnumerable<ReporteRotacionInventarioExistenteModel>?> GetRotacionInventarioExistente(int maximaAltaRotacion, int minimaAltaRotacion, int maximaMediaRotacion, int minimaMediaRotacion, string bodegas)
        {
            // This is a plain string, so {0} stays literal for the manager. The DECLARE turns the
            // @Bodegas string into XML, and each Bodega Id is read as VARCHAR(4). OUTER APPLY
            // takes the newest transaction per article and warehouse. When there is none, MESES is
            // null, both BETWEEN tests fail, and the row lands in BAJA ROTACION. DATEDIFF(MONTH)
            // counts month boundaries, so a move on the 31st read on the 1st of the next month
            // counts as 1. Alta is tested first, so if the ranges overlap it wins.
            string strsql = @"DECLARE @XML XML = @Bodegas;
                            SELECT 
	                            A.ARTICULO Articulo
	                            , ISNULL(A.CODIGO_BARRAS_VENT, A.CODIGO_BARRAS_INVT) Fabricante
	                            , A.DESCRIPCION Descripcion
	                            , EB.CANT_DISPONIBLE CantidadDisponible
	                            , A.COSTO_PROM_LOC CostoPromedioLocal
	                            , EB.CANT_DISPONIBLE * A.COSTO_PROM_LOC CostoTotal
	                            , EB.BODEGA Bodega
	                            , A.ULTIMO_INGRESO UltimaFechaCompra
	                            , ULT.FECHA_HORA_TRANSAC UltimaFechaMovimiento
	                            , ULT.APLICACION UltimaTransaccionInventario
	                            , M.MESES MesesUltimoMovimiento
	                            , CASE WHEN M.MESES BETWEEN @MinimaAltaRotacion AND @MaximaAltaRotacion THEN 'ALTA ROTACION'
		                            WHEN M.MESES BETWEEN @MinimaMediaRotacion AND @MaximaMediaRotacion THEN 'MEDIA ROTACION'
		                            ELSE 'BAJA ROTACION' END CategoriaRotacion
	                            , A.TIPO Tipo
	                            , A.CLASIFICACION_1 Marca
                            FROM {0}.EXISTENCIA_BODEGA EB WITH(NOLOCK)
	                            INNER JOIN {0}.ARTICULO A WITH(NOLOCK) ON A.ARTICULO = EB.ARTICULO
	                            OUTER APPLY (
		                            SELECT TOP 1 TI.FECHA_HORA_TRANSAC, ATI.APLICACION
		                            FROM {0}.TRANSACCION_INV TI WITH(NOLOCK)
			                            INNER JOIN {0}.AUDIT_TRANS_INV ATI WITH(NOLOCK) ON ATI.AUDIT_TRANS_INV = TI.AUDIT_TRANS_INV
		                            WHERE TI.ARTICULO = EB.ARTICULO AND TI.BODEGA = EB.BODEGA
		                            ORDER BY TI.FECHA_HORA_TRANSAC DESC
	                            ) ULT
	                            CROSS APPLY (SELECT DATEDIFF(MONTH, ULT.FECHA_HORA_TRANSAC, GETDATE()) MESES) M
                            WHERE EB.CANT_DISPONIBLE > 0
	                            AND EB.BODEGA IN (SELECT B.value('@Id', 'VARCHAR(4)') FROM @XML.nodes('/ROOT/Bodega') X(B))
                            ORDER BY EB.BODEGA, A.ARTICULO";

            // Each minimum and maximum is sent as its own parameter. If a minimum is above its
            // maximum, BETWEEN matches nothing and that category cannot appear.
            return await new SoftlandDatabaseManagerAsync().GetDataAsync<ReporteRotacionInventarioExistenteModel>(strsql, new Dictionary<string, object>()
            {
                { "@Bodegas", bodegas },
                { "@MaximaAltaRotacion", maximaAltaRotacion },
                { "@MinimaAltaRotacion", minimaAltaRotacion },
                { "@MaximaMediaRotacion", maximaMediaRotacion },
                { "@MinimaMediaRotacion", minimaMediaRotacion }
            });
        }

        /// <summary>
        /// Stock of the warehouses in the quoted list "'01','02'", split as
        /// ArticuloExistenciaSoftlandService.ParseBodegas does, one parameter each.
        /// </summary>
        public static async Task<IEnumerable<ReporteInventarioGeneralModel>> GetInventarioGeneral(string bodegas)
        {
            var parametros = new Dictionary<string, object>();
            // A null list is parsed as an empty string. Each parsed value gets @BODEGA0, @BODEGA1
            // and so on in the order ParseBodegas returns them.
            var valores = ArticuloExistenciaSoftlandService.ParseBodegas(bodegas ?? string.Empty);
            for (int i = 0; i < valores.Count; i++)
                parametros.Add($"@BODEGA{i}", valores[i]);

            // This string is interpolated, so {{0}} produces a literal {0} for the schema, and
            // only the parameter names are spliced into the IN list. The <> 0 test keeps negative
            // stock as well, whereas the rotation report keeps only stock above zero.
            string strsql = $@"SELECT 
	                            A.ARTICULO Articulo
	                            , ISNULL(A.CODIGO_BARRAS_VENT, A.CODIGO_BARRAS_INVT) CodigoFabrica
	                            , A.DESCRIPCION Descripcion
	                            , EB.CANT_DISPONIBLE CantidadDisponible
	                            , A.CLASIFICACION_1 Marca
	                            , A.COSTO_PROM_LOC Costo
	                            , EB.BODEGA Bodega
                            FROM {{0}}.EXISTENCIA_BODEGA EB WITH(NOLOCK)
	                            INNER JOIN {{0}}.ARTICULO A WITH(NOLOCK) ON A.ARTICULO = EB.ARTICULO
                            WHERE EB.CANT_DISPONIBLE <> 0
	                            AND EB.BODEGA IN ({string.Join(", ", parametros.Keys)})
                            ORDER BY EB.BODEGA, A.ARTICULO";

            return await new SoftlandDatabaseManagerAsync().GetDataAsync<ReporteInventarioGeneralModel>(strsql, parametros);
        }

        /// <summary>
        /// Spare parts requested for the orders that have a technician, by request date; a null
        /// date leaves that end of the range open.
        /// </summary>
        public static async Task<IEnumerable<RequisicionAsignadaTecnicoModel>> GetRequisicionesAsignadasTecnicos(DateTime? inicio, DateTime? final)
        {
            // The shared SELECT of RequisicionService is reused and this WHERE and ORDER BY are
            // appended to it, so that text must end where a WHERE clause can follow. Null dates
            // become DBNull through Fechas, which makes their IS NULL test true.
            return await GetJalneliaAsync<RequisicionAsignadaTecnicoModel>($@"{RequisicionService.SelectRequisiciones}
                WHERE R.tecnico IS NOT NULL
	                AND (@FechaInicio IS NULL OR CAST(R.fecha AS datetime) >= @FechaInicio)
	                AND (@FechaFinal IS NULL OR CAST(R.fecha AS datetime) < DATEADD(DAY, 1, @FechaFinal))
                ORDER BY CAST(R.fecha AS datetime), R.id_orden", Fechas(inicio, final));
        }

        /// <summary>
        /// Lines of the consumptions applied in the range by one user (every user when usuario is
        /// null); a null date leaves that end of the range open.
        /// </summary>
        public static async Task<IEnumerable<ReporteConsumoAplicadoModel>> GetConsumosAplicados(DateTime? inicio, DateTime? final, string? usuario)
        {
            var parametros = Fechas(inicio, final);
            // A null usuario is sent as DBNull, so @Usuario IS NULL holds and every user's
            // consumptions are returned.
            parametros.Add("@Usuario", (object?)usuario ?? DBNull.Value);

            // Each row is one requisition line of a consumption. The brand comes only from the
            // order's IMEI row with the lowest id_imei (RowNumber = 1), so an order with several
            // devices still yields each line once.
            return await GetJalneliaAsync<ReporteConsumoAplicadoModel>(@"SELECT 
	                C.Orden
	                , C.FchAplicacion FechaAplicacion
	                , C.NumeroAplicacion ConsumoSoftland
	                , R.cantidad Cantidad
	                , R.articulo Articulo
	                , A.CodigoFabricante
	                , A.Descripcion
	                , C.UsuarioAplicacion Usuario
	                , C.Tecnico
	                , M.nombre Marca
	                , A.Costo
                FROM Consumo C WITH(NOLOCK)
	                INNER JOIN ConsumoDetalle CD WITH(NOLOCK) ON CD.ConsumoId = C.ConsumoId
	                INNER JOIN Requisicion R WITH(NOLOCK) ON R.id_requisicion = CD.IdRequisicion
	                LEFT JOIN Articulo A WITH(NOLOCK) ON A.Articulo = R.articulo
	                LEFT JOIN (
		                SELECT I.id_orden, I.id_marca, ROW_NUMBER() OVER (PARTITION BY I.id_orden ORDER BY I.id_imei) RowNumber
		                FROM IMEI I WITH(NOLOCK)
	                ) I ON I.id_orden = C.Orden AND I.RowNumber = 1
	                LEFT JOIN Marca M WITH(NOLOCK) ON M.id_marca = I.id_marca
                WHERE (@FechaInicio IS NULL OR C.FchAplicacion >= @FechaInicio)
	                AND (@FechaFinal IS NULL OR C.FchAplicacion < DATEADD(DAY, 1, @FechaFinal))
	                AND (@Usuario IS NULL OR C.UsuarioAplicacion = @Usuario)
                ORDER BY C.FchAplicacion, C.Orden", parametros);
        }

        /// <summary>
        /// The lookup lists take no parameters and pass an empty dictionary. Each is sorted for
        /// display by name, except the state list, which is sorted by id.
        /// </summary>
        public static Task<IEnumerable<GarantiaModel>> GetGarantias()
        {
            return GetJalneliaAsync<GarantiaModel>("SELECT G.id_garantia IdGarantia, G.nombre Garantia, G.descripcion Descripcion FROM Garantia G WITH(NOLOCK) ORDER BY G.nombre", new());
        }

        public static Task<IEnumerable<MarcaModel>> GetMarcas()
        {
            return GetJalneliaAsync<MarcaModel>("SELECT M.id_marca IdMarca, M.nombre Marca FROM Marca M WITH(NOLOCK) ORDER BY M.nombre", new());
        }

        public static Task<IEnumerable<EstadoModel>> GetEstados()
        {
            return GetJalneliaAsync<EstadoModel>("SELECT E.id_estado IdEstado, E.nombre Estado FROM Estado E WITH(NOLOCK) ORDER BY E.id_estado", new());
        }

        public static Task<IEnumerable<RazonModel>> GetRazones()
        {
            // Reasons carry their IdEstado and are sorted by it first, so the reasons for each
            // state come out together and alphabetically.
            return GetJalneliaAsync<RazonModel>("SELECT R.id_razon IdRazon, R.nombre Razon, R.id_estado IdEstado FROM Razon R WITH(NOLOCK) ORDER BY R.id_estado, R.nombre", new());
        }

        /// <summary>
        /// A null end becomes DBNull, so the query's IS NULL test leaves that side of the range
        /// open. The time part of each date is dropped.
        /// </summary>
        private static Dictionary<string, object> Fechas(DateTime? inicio, DateTime? final)
        {
            return new Dictionary<string, object>
            {
                { "@FechaInicio", (object?)inicio?.Date ?? DBNull.Value },
                { "@FechaFinal", (object?)final?.Date ?? DBNull.Value }
            };
        }

        /// <summary>
        /// Adds one parameter per id and returns the " AND columna IN (...)" clause, or nothing when
        /// there are no ids.
        /// </summary>
        private static string Filtro(Dictionary<string, object> parametros, string columna, string nombre, IEnumerable<int> ids)
        {
            // The count taken before each add gives a zero-based suffix: states 4 and 9 become
            // @ESTADO0=4 and @ESTADO1=9. A repeated id just repeats in the IN list.
            var nombres = new List<string>();
            foreach (int id in ids)
            {
                nombres.Add($"{nombre}{nombres.Count}");
                parametros.Add(nombres[^1], id);
            }
            return nombres.Count == 0 ? string.Empty : $" AND {columna} IN ({string.Join(", ", nombres)})";
        }

        /// <summary>
        /// Runs the query on JALNELIA and maps the columns onto T by name.
        /// </summary>
        private static async Task<IEnumerable<T>> GetJalneliaAsync<T>(string query, Dictionary<string, object> parametros) where T : new()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                // As in GlobalSettingService, only the first settings row is used, and its absence
                // throws before any connection is attempted.
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();
                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                await using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        // AddWithValue infers the SQL type from each value. DBNull entries are
                        // sent as NULL, which the queries' IS NULL tests depend on.
                        foreach (var parametro in parametros)
                            command.Parameters.AddWithValue(parametro.Key, parametro.Value);

                        using (SqlDataReader reader = await command.ExecuteReaderAsync())
                        using (DataTable table = new DataTable())
                        {
                            // Load reads every row while the reader and connection are still open,
                            // and Transform then works only on the table.
                            table.Load(reader);
                            return new DataTableToList().Transform<T>(table);
                        }
                    }
                }
            }
        }
    }
}
