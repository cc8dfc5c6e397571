/*
 * Reads Softland cost centers through SoftlandDatabaseManagerAsync: either all of them, or only
 * those linked to one ledger account through CENTRO_CUENTA.
 */
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    internal class CentroCostoService
    {
        public async static Task<IEnumerable<CentroCostoModel>> GetAll()
        {
			// {0} sits where each table's schema prefix goes and is handed on unfilled. Columns
			// are aliased to PascalCase names for the result.
			string strsql = @"SELECT 
	                            CC.CENTRO_COSTO CentroCosto
	                            , CC.DESCRIPCION Descripcion
	                            , CC.ACEPTA_DATOS AceptaDatos
                            FROM {0}.CENTRO_COSTO CC WITH(NOLOCK)
                            ORDER BY CC.CENTRO_COSTO";

			return await new SoftlandDatabaseManagerAsync().GetDataAsync<CentroCostoModel>(strsql, new Dictionary<string, object>());
		}
        public async static Task<IEnumerable<CentroCostoModel>> GetCentroCostoByCuentaContable(string cuenta)
        {
			string strsql = @"SELECT 
	                            CCO.CENTRO_COSTO CentroCosto
	                            , CCO.DESCRIPCION Descripcion
	                            , CCO.ACEPTA_DATOS AceptaDatos
                            FROM {0}.CENTRO_CUENTA CC WITH(NOLOCK)
	                            INNER JOIN {0}.CENTRO_COSTO CCO WITH(NOLOCK) ON CCO.CENTRO_COSTO = CC.CENTRO_COSTO
                            WHERE CC.CUENTA_CONTABLE = @CuentaContable
                            ORDER BY CCO.CENTRO_COSTO";

			// The account is bound as @CuentaContable, so only centers linked to exactly that
			// account are returned.
			return await new SoftlandDatabaseManagerAsync().GetDataAsync<CentroCostoModel>(strsql, new Dictionary<string, object>() {
				{"@CuentaContable", cuenta }
			});
		}
    }
}
