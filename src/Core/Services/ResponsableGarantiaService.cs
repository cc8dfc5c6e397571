/*
 * Reads every warranty-responsible row of the JALNELIA database, with its linked warranty id, and
 * returns them as models. The single method reads the first SettingsJalnelia row to build its
 * connection and fails when there is none.
 */
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using System.Data;
using System.Data.SqlClient;

namespace ElroVan.Core.Services
{
    internal class ResponsableGarantiaService
    {
        /// <summary>
        /// Every warranty responsible of JALNELIA, by name.
        /// </summary>
        public static async Task<IEnumerable<ResponsableGarantiaJalnelia>> GetAllResponsablesGarantias()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                // Only the first settings row is used, and the else branch throws when the table
                // is empty, before any connection is made.
                if (settings is not null)
                {
                    await using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        await connection.OpenAsync();
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.CommandText = @"SELECT 
	                                            RG.id_responsable IdResponsable
	                                            , RG.nombre Nombre
	                                            , RG.descripcion Descripcion
	                                            , RG.id_garantia IdGarantia
                                            FROM ResponsableGarantia RG WITH(NOLOCK)
                                            ORDER BY RG.nombre";
                            command.CommandType = CommandType.Text;

                            // The reader is loaded whole into the table, whose column names are
                            // the SELECT aliases. The models are built from that table only after
                            // the reader has been consumed.
                            using (SqlDataReader reader = await command.ExecuteReaderAsync())
                            using (DataTable table = new DataTable())
                            {
                                table.Load(reader);
                                return new DataTableToList().Transform<ResponsableGarantiaJalnelia>(table);
                            }
                        }
                    }
                }
                else
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");
            }
        }
    }
}
