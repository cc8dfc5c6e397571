/*
 * Reads article data from the Softland database for catalog lists, price lists, searches and
 * validations. Some methods open their own connection: they load the first SettingsSoftland row
 * through ApplicationContext, build a SQL Server connection string from its server, database, user
 * and password, and put its Esquema value in front of each table name, throwing when no settings
 * row exists. The other methods pass a query with a literal {0} table prefix and an empty
 * parameter dictionary to SoftlandDatabaseManagerAsync.GetDataAsync. Every method is static,
 * creates a new context or manager on each call and keeps nothing between calls, so they can be
 * called in any order.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// Has no fields, so each query method stands alone.
    /// </summary>
    internal class ArticuloSoftlandService
    {
        /// <summary>
        /// Returns code, description, average local cost and a FABRICANTE column for every article,
        /// active or not, with no ordering; a missing SettingsSoftland row throws rather than
        /// returning an empty table.
        /// </summary>
        public static DataTable GetAllArticulos()
        {
            DataTable result = new DataTable();
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    // Only one settings row is read, and its Esquema is pasted into the SQL as the
                    // table prefix, so an Esquema of ERP makes the query read ERP.ARTICULO.
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        // Uses SQL Server authentication with the stored user and password and
                        // sets no other connection options.
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            // ISNULL prefers the sales barcode here, so a NULL sales barcode and
                            // an inventory barcode of 123 give FABRICANTE 123; GetAll and
                            // GetListaPrecios use the opposite order. NOLOCK reads without shared
                            // locks, so uncommitted changes from other transactions can appear.
                            result = connection.GenerateDataTable($@"SELECT A.ARTICULO, A.DESCRIPCION, A.COSTO_PROM_LOC, ISNULL(A.CODIGO_BARRAS_VENT, A.CODIGO_BARRAS_INVT) AS FABRICANTE 
                                             FROM {settingSoftland.Esquema}.ARTICULO A WITH(NOLOCK)");
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                return result;
            }
        }
        /// <summary>
        /// Lists only active articles (ACTIVO = 'S), sorted by code and with their type;
        /// CodFabricante takes the inventory barcode first and falls back to the sales barcode.
        /// </summary>
        public static async Task<IEnumerable<ArticuloSoftlandModel>> GetAll()
        {
            // In this interpolated string {{0}} becomes a literal {0}, so the table prefix stays a
            // placeholder where the connection-owning methods insert the Esquema value. The
            // aliases Articulo, Descripcion, CodFabricante and Tipo are the column names that
            // GetDataAsync receives.
            var query = $@"SELECT 
	                            A.ARTICULO Articulo
	                            , A.DESCRIPCION Descripcion
	                            , COALESCE(A.CODIGO_BARRAS_INVT, A.CODIGO_BARRAS_VENT) CodFabricante
                                , A.TIPO Tipo
                            FROM {{0}}.ARTICULO A WITH(NOLOCK)
                            WHERE A.ACTIVO = 'S'
                            ORDER BY A.ARTICULO";

            // The empty dictionary means the query is sent with no parameters.
            var listaArticulos = await new SoftlandDatabaseManagerAsync().GetDataAsync<ArticuloSoftlandModel>(query, new Dictionary<string, object>());

            return listaArticulos;
        }

        /// <summary>
        /// The price of every active article at each price level, from the level versions that
        /// are active (ESTADO = 'A').
        /// </summary>
        public static async Task<IEnumerable<ListaPrecioModel>> GetListaPrecios()
        {
            // The join to VERSION_NIVEL matches level, currency and version, so a price counts
            // only when its own version for that level and currency has ESTADO 'A'. The string is
            // not interpolated, so {0} appears in the text exactly as written.
            var query = @"SELECT 
	                        AP.NIVEL_PRECIO Nivel
	                        , AP.PRECIO Precio
	                        , AP.ARTICULO Articulo
	                        , A.DESCRIPCION Descripcion
	                        , AP.VERSION Version
	                        , COALESCE(A.CODIGO_BARRAS_INVT, A.CODIGO_BARRAS_VENT) CodFabricante
                        FROM {0}.ARTICULO_PRECIO AP WITH(NOLOCK)
	                        INNER JOIN {0}.VERSION_NIVEL VN WITH(NOLOCK) ON VN.NIVEL_PRECIO = AP.NIVEL_PRECIO AND VN.MONEDA = AP.MONEDA AND VN.VERSION = AP.VERSION
	                        INNER JOIN {0}.ARTICULO A WITH(NOLOCK) ON A.ARTICULO = AP.ARTICULO
                        WHERE VN.ESTADO = 'A' AND A.ACTIVO = 'S'
                        ORDER BY AP.ARTICULO, AP.NIVEL_PRECIO";

            // Rows come back ordered by article and then by level, so every level of article A1
            // comes before any level of A2.
            return await new SoftlandDatabaseManagerAsync().GetDataAsync<ListaPrecioModel>(query, new Dictionary<string, object>());
        }

        /// <summary>
        /// Substring search. codigo is wrapped in % wildcards and matched against the article code
        /// and both barcodes, so codigo 12 finds code ABC123 or barcode 7501234. Inactive articles
        /// are included and the result has no fixed order.
        /// </summary>
        public static async Task<IEnumerable<ArticuloJalneliaModel>> GetArticulos(string codigo)
        {
            var models = new List<ArticuloJalneliaModel>();

            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // The fourth column is the constant 0.00, so CostoFabricante is
                                // always zero here; the reader below reads columns by position, so
                                // their order in the SELECT must stay as it is.
                                command.CommandText = $@"SELECT ARTICULO, DESCRIPCION, COSTO_PROM_LOC, 0.00, ISNULL(CODIGO_BARRAS_VENT, CODIGO_BARRAS_INVT) AS CODIGO_FABRICA FROM {settingSoftland.Esquema}.ARTICULO A WITH(NOLOCK) WHERE A.ARTICULO LIKE @ARTICULO OR A.CODIGO_BARRAS_INVT LIKE @ARTICULO OR A.CODIGO_BARRAS_VENT LIKE @ARTICULO";
                                // A null codigo interpolates as an empty string, giving %%, which
                                // matches any row whose code or either barcode is non-NULL. Any %
                                // or _ inside codigo also acts as a LIKE wildcard.
                                command.Parameters.AddWithValue("@ARTICULO", $"%{codigo}%");
                                command.CommandType = System.Data.CommandType.Text;
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    // When there are no rows the loop is skipped and the method
                                    // returns an empty list, not null.
                                    if (reader.HasRows)
                                    {
                                        while (await reader.ReadAsync())
                                        {
                                            // Each NULL column becomes an empty string or 0.00M,
                                            // because GetString and GetDecimal throw on NULL.
                                            models.Add(new ArticuloJalneliaModel()
                                            {
                                                Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                                Descripcion = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                                Costo = reader.IsDBNull(2) ? 0.00M : reader.GetDecimal(2),
                                                CostoFabricante = reader.IsDBNull(3) ? 0.00M : reader.GetDecimal(3),
                                                CodigoFabricante = reader.IsDBNull(4) ? string.Empty : reader.GetString(4)
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                return models;
            }
        }

        /// <summary>
        /// Same positional mapping as the search overload but with no WHERE clause, so every
        /// article, active or inactive, is loaded into one in-memory list.
        /// </summary>
        public static async Task<IEnumerable<ArticuloJalneliaModel>> GetArticulos()
        {
            var models = new List<ArticuloJalneliaModel>();

            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                command.CommandText = $@"SELECT ARTICULO, DESCRIPCION, COSTO_PROM_LOC, 0.00, ISNULL(CODIGO_BARRAS_VENT, CODIGO_BARRAS_INVT) AS CODIGO_FABRICA FROM {settingSoftland.Esquema}.ARTICULO A WITH(NOLOCK)";
                                command.CommandType = System.Data.CommandType.Text;
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    if (reader.HasRows)
                                    {
                                        while (await reader.ReadAsync())
                                        {
                                            models.Add(new ArticuloJalneliaModel()
                                            {
                                                Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                                Descripcion = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                                Costo = reader.IsDBNull(2) ? 0.00M : reader.GetDecimal(2),
                                                CostoFabricante = reader.IsDBNull(3) ? 0.00M : reader.GetDecimal(3),
                                                CodigoFabricante = reader.IsDBNull(4) ? string.Empty : reader.GetString(4)
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                return models;
            }
        }

        /// <summary>
        /// Finds articles that have stock in EXISTENCIA_BODEGA, combining every filter with AND.
        /// The join runs once per warehouse row, so with a null bodega an article with stock in two
        /// warehouses is returned twice.
        /// </summary>
        public static async Task<IEnumerable<ArticuloJalneliaModel>> GetArticulosConExistencias(string codigo, string fabricante, string descripcion, string bodega)
        {
            var models = new List<ArticuloJalneliaModel>();

            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // The barcode filter wraps each barcode in ISNULL(..., ''), so an
                                // article with no barcodes still matches an empty fabricante
                                // (pattern %%); a plain LIKE on a NULL barcode would drop it. Only
                                // warehouse rows with CANT_DISPONIBLE above zero are kept.
                                command.CommandText = $@"SELECT 
	                                            A.ARTICULO
	                                            , A.DESCRIPCION
	                                            , A.COSTO_PROM_LOC
	                                            , 0.00 AS COSTO_FABRICANTE
	                                            , ISNULL(CODIGO_BARRAS_VENT, CODIGO_BARRAS_INVT) AS CODIGO_FABRICA 
                                            FROM {settingSoftland.Esquema}.ARTICULO A WITH(NOLOCK) 
	                                            INNER JOIN {settingSoftland.Esquema}.EXISTENCIA_BODEGA EB WITH(NOLOCK) ON EB.ARTICULO = A.ARTICULO
                                            WHERE 
	                                            A.ARTICULO LIKE @ARTICULO 
	                                            AND (ISNULL(A.CODIGO_BARRAS_INVT, '') LIKE @FABRICANTE OR ISNULL(A.CODIGO_BARRAS_VENT, '') LIKE @FABRICANTE)
                                                AND (A.DESCRIPCION LIKE @DESCRIPCION OR @DESCRIPCION IS NULL)
	                                            AND (EB.BODEGA = @BODEGA OR @BODEGA IS NULL)
                                            AND EB.CANT_DISPONIBLE > 0";
                                // Null or empty codigo and fabricante become %%, which does not
                                // narrow those filters; codigo 12 with a null fabricante keeps
                                // only codes that contain 12.
                                command.Parameters.AddWithValue("@ARTICULO", $"%{codigo}%");
                                command.Parameters.AddWithValue("@FABRICANTE", $"%{fabricante}%");
                                command.Parameters.AddWithValue("@DESCRIPCION", $"%{descripcion}%");
                                // A null bodega is sent as NULL, so "@BODEGA IS NULL" lets every
                                // warehouse through.
                                command.Parameters.AddWithValue("@BODEGA", (object?)bodega ?? DBNull.Value);
                                command.CommandType = System.Data.CommandType.Text;
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    if (reader.HasRows)
                                    {
                                        while (await reader.ReadAsync())
                                        {
                                            // Same positional mapping as GetArticulos, so
                                            // CostoFabricante comes from the 0.00 AS
                                            // COSTO_FABRICANTE constant.
                                            models.Add(new ArticuloJalneliaModel()
                                            {
                                                Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                                Descripcion = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                                Costo = reader.IsDBNull(2) ? 0.00M : reader.GetDecimal(2),
                                                CostoFabricante = reader.IsDBNull(3) ? 0.00M : reader.GetDecimal(3),
                                                CodigoFabricante = reader.IsDBNull(4) ? string.Empty : reader.GetString(4)
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                return models;
            }
        }

        /// <summary>
        /// Looks up one article by exact code, sales barcode or inventory barcode and returns its
        /// average and last local cost, together with the consumption cost center and account from
        /// ARTICULO_CUENTA. Returns null when nothing matches, which includes an article with no
        /// ARTICULO_CUENTA row, because the INNER JOIN drops it.
        /// </summary>
        public static async Task<ArticuloSoftlandModel> GetArticuloSoftland(string articulo)
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                // If the value matches several articles, for example a code that
                                // is also another article's barcode, only the first row read is
                                // used, and without ORDER BY that row is not fixed.
                                command.CommandText = $@"SELECT a.ARTICULO, a.DESCRIPCION, a.COSTO_PROM_LOC, a.COSTO_ULT_LOC, ac.CTR_CONS_NORMAL, ac.CTA_CONS_NORMAL, a.CODIGO_BARRAS_VENT from {settingSoftland.Esquema}.ARTICULO a WITH(NOLOCK)
                                            INNER JOIN {settingSoftland.Esquema}.ARTICULO_CUENTA ac WITH(NOLOCK) on ac.ARTICULO_CUENTA = a.ARTICULO_CUENTA 
                                            WHERE a.ARTICULO = @ARTICULO OR a.CODIGO_BARRAS_VENT = @ARTICULO OR a.CODIGO_BARRAS_INVT = @ARTICULO;";
                                command.CommandType = System.Data.CommandType.Text;
                                command.Parameters.AddWithValue("@ARTICULO", articulo);
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    if (reader.HasRows)
                                    {
                                        // Only the first row is read, and HasRows has already
                                        // shown that it exists.
                                        await reader.ReadAsync();
                                        // The two cost columns call GetDecimal with no IsDBNull
                                        // check, so a NULL cost throws instead of becoming zero.
                                        // CodFabricante comes from the sales barcode only.
                                        return new ArticuloSoftlandModel()
                                        {
                                            Articulo = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                            Descripcion = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                            CostoFiscal = reader.GetDecimal(2),
                                            CostoComparativo = reader.GetDecimal(3),
                                            CentroCostoConsumos = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                                            CuentaConsumos = reader.IsDBNull(5) ? string.Empty : reader.GetString(5),
                                            CodFabricante = reader.IsDBNull(6) ? string.Empty : reader.GetString(6),
                                        };
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                // Reached when no row matched.
                return null;
            }
        }


        /// <summary>
        /// Returns true when any article has the value as its code, inventory barcode or sales
        /// barcode. The CASE EXISTS form always yields exactly one row holding a BIT, which
        /// GetBoolean reads as bool.
        /// </summary>
        public static async Task<bool> GetArticuloExists(string articulo)
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                command.CommandText = $@"SELECT CASE WHEN EXISTS(SELECT 1 FROM {settingSoftland.Esquema}.ARTICULO A WHERE A.ARTICULO = @ARTICULO OR A.CODIGO_BARRAS_INVT = @ARTICULO OR CODIGO_BARRAS_VENT = @ARTICULO) THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END;";
                                command.CommandType = System.Data.CommandType.Text;
                                command.Parameters.AddWithValue("@ARTICULO", articulo);
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    if (reader.HasRows)
                                    {
                                        await reader.ReadAsync();
                                        return reader.GetBoolean(0);
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                // The default for bool is false.
                return default;
            }
        }

        /// <summary>
        /// Counts articles whose code equals the argument exactly. Unlike GetArticuloExists it does
        /// not check barcodes, so passing a barcode gives 0. COUNT(*) always yields one row, which
        /// is read as Int32.
        /// </summary>
        public static async Task<int> GetCantidadArticulosByCodigo(string articulo)
        {
            using (var context = new ApplicationContext())
            {
                if (context != null)
                {
                    var settingSoftland = context.SettingsSoftland.FirstOrDefault();
                    if (settingSoftland != null)
                    {
                        string connectionstringsoft = $"Data Source={settingSoftland.Servidor};Initial Catalog={settingSoftland.Database};User ID={settingSoftland.Username};Password={settingSoftland.Password}";
                        using (SqlDataConnection connection = new SqlDataConnection(connectionstringsoft))
                        {
                            connection.OpenConnection();
                            using (SqlCommand command = connection.CreateCommand())
                            {
                                command.CommandText = $@"SELECT COUNT(*) FROM {settingSoftland.Esquema}.ARTICULO WHERE ARTICULO=@ARTICULO;";
                                command.CommandType = System.Data.CommandType.Text;
                                command.Parameters.AddWithValue("@ARTICULO", articulo);
                                using (var reader = await command.ExecuteReaderAsync())
                                {
                                    if (reader.HasRows)
                                    {
                                        await reader.ReadAsync();
                                        return reader.GetInt32(0);
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Parametros de configuracion SOFTLAND no estan definidos");
                }
                // The default for int is 0.
                return default;
            }
        }

        /// <summary>
        /// Returns the requested codes that have no ARTICULO row. Null and empty codes are dropped,
        /// and the rest are trimmed, have single quotes doubled and are wrapped as row literals, so
        /// the inputs "A1", " B2 " and "" become ('A1'),('B2'). A code made only of spaces passes
        /// the filter and becomes ('').
        /// </summary>
        public static async Task<IEnumerable<ArticuloSoftlandModel>> VerificarArticulosNoExistentes(params string[] articulos)
        {
            var values = string.Join(",", articulos.Where(x => !string.IsNullOrEmpty(x)).Select(x => $"('{x.Trim().Replace("'", "''")}')").ToArray());

            // The VALUES table constructor turns the list into rows of REQ.ARTICULO, and NOT
            // EXISTS keeps only the rows with no matching article, so a missing code passed twice
            // is also returned twice.
            var query = $@"SELECT 
	                            ARTICULO Articulo
                            FROM (VALUES {values}) AS REQ(ARTICULO)
                            WHERE NOT EXISTS (
	                            SELECT 
		                            1 
	                            FROM {{0}}.ARTICULO A WITH(NOLOCK)
	                            WHERE A.ARTICULO = REQ.ARTICULO
                            );";

            var listaArticulos = await new SoftlandDatabaseManagerAsync().GetDataAsync<ArticuloSoftlandModel>(query, new Dictionary<string, object>());

            return listaArticulos;
        }

        /// <summary>
        /// Takes article-to-warehouse pairs and returns the articles that lack usable stock in
        /// their paired warehouse. Because the input is a dictionary, a call can pair each article
        /// with only one warehouse. Pairs whose key or value is empty are skipped.
        /// </summary>
        public static async Task<IEnumerable<ArticuloSoftlandModel>> ValidarExistenciaBodega(Dictionary<string, string> articulos)
        {
            // Each pair becomes one two-column row literal, so { A1: B01 } becomes ('A1', 'B01'),
            // with both parts trimmed and single quotes doubled.
            var values = string.Join(",", articulos.Where(x => !string.IsNullOrEmpty(x.Key) && !string.IsNullOrEmpty(x.Value)).Select(x => $"('{x.Key.Trim().Replace("'", "''")}', '{x.Value.Trim().Replace("'", "''")}')").ToArray());

            // A pair counts as stocked when some EXISTENCIA_BODEGA row for that article and
            // warehouse has CANT_DISPONIBLE above zero or NULL. A row with 0 or a negative
            // quantity, or no row at all, puts the article in the result.
            var query = $@"SELECT 
	                            ARTICULO Articulo
                            FROM (VALUES {values}) AS REQ(ARTICULO, BODEGA)
                            WHERE NOT EXISTS (
	                            SELECT 
		                            1 
	                            FROM {{0}}.EXISTENCIA_BODEGA EB WITH(NOLOCK)
	                            WHERE EB.ARTICULO = REQ.ARTICULO
	                            AND EB.BODEGA = REQ.BODEGA
	                            AND (EB.CANT_DISPONIBLE > 0 OR EB.CANT_DISPONIBLE IS NULL)
                            );";

            var listaArticulos = await new SoftlandDatabaseManagerAsync().GetDataAsync<ArticuloSoftlandModel>(query, new Dictionary<string, object>());

            return listaArticulos;
        }
    }
}
