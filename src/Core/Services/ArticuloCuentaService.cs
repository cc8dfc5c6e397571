/*
 * Looks up one article's CTA_VENTAS_LOC and CTR_VENTAS_LOC values by joining ARTICULO to its
 * ARTICULO_CUENTA row, and returns them as one model.
 */
using ElroVan.Core.Data;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    internal class ArticuloCuentaService
    {
        public static async Task<ArticuloCuentaModel?> VentasLoc(string articulo)
        {
            var sqlManager = new SoftlandDatabaseManagerAsync();

            // The NOLOCK hints let the read skip waiting on other transactions' locks. The article
            // code is bound as @ARTICULO rather than pasted into the text.
            var query = @"SELECT
	                            AC.CTA_VENTAS_LOC CuentaVentasLoc
	                            , AC.CTR_VENTAS_LOC CentroVentasLoc
                            FROM JALNELIA.ARTICULO_CUENTA AC WITH(NOLOCK)
	                            INNER JOIN JALNELIA.ARTICULO A WITH(NOLOCK) ON A.ARTICULO_CUENTA = AC.ARTICULO_CUENTA
                            WHERE A.ARTICULO = @ARTICULO";

            var parameters = new Dictionary<string, object?>()
            {
                { "@ARTICULO", articulo }
            };

            // The column aliases CuentaVentasLoc and CentroVentasLoc match the ArticuloCuentaModel
            // property names, and GetSingleDataAsync fills the model from them.
            return await sqlManager.GetSingleDataAsync<ArticuloCuentaModel>(query, parameters);

        }
    }
}
