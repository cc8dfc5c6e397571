/*
 * Reads the billing sequence rows, with their code, description and current value, ordered by
 * description. The query goes through SoftlandDatabaseManagerAsync, and the schema name MOBIPLUS
 * is written into the query text.
 */
using ElroVan.Core.Data;
using ElroVan.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElroVan.Core.Services
{
    class ConsecutivoFacturacionService
    {
        public static async Task<IEnumerable<ConsecutivoFAModel>> GetAll()
        {
            string sql = @"SELECT 
	                            CF.CODIGO_CONSECUTIVO CodigoConsecutivo
	                            , CF.DESCRIPCION Descripcion
	                            , CF.VALOR_CONSECUTIVO ValorConsecutivo
                            FROM MOBIPLUS.CONSECUTIVO_FA CF WITH(NOLOCK)
                            ORDER BY CF.DESCRIPCION";

            var databaseManager = new SoftlandDatabaseManagerAsync();
            // The query has no parameters, so an empty dictionary is passed.
            return await databaseManager.GetDataAsync<ConsecutivoFAModel>(sql, new Dictionary<string, object>());
        }
    }
}
