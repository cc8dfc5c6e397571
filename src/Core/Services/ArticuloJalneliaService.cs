using System.Data;
using System.Data.SqlClient;
using ElroVan.Core.Connections;
using ElroVan.Core.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;

namespace ElroVan.Core.Services
{
    /// <summary>
    /// The JALNELIA copy of the Softland articles, kept in the Articulo table (Articulo,
    /// Descripcion, Costo, CostoFabricante, CodigoFabricante) as ExistenciaBodega keeps the stock.
    /// Every method reads the first SettingsJalnelia row and throws when there is none.
    /// </summary>
    internal class ArticuloJalneliaService
    {
        /// <summary>
        /// Returns every stored article ordered by code. Task.Run keeps the synchronous adapter
        /// off the UI thread.
        /// </summary>
        public static Task<IEnumerable<ArticuloJalneliaModel>> GetArticulos()
        {
            return Task.Run(() =>
            {
                using (ApplicationContext context = new ApplicationContext())
                {
                    SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                    if (settings is null)
                        throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                    using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                    {
                        connection.OpenConnection();
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.CommandText = @"SELECT Articulo, Descripcion, Costo, CostoFabricante, CodigoFabricante FROM Articulo WITH(NOLOCK) ORDER BY Articulo";
                            command.CommandType = CommandType.Text;

                            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            {
                                using (DataTable table = new DataTable())
                                {
                                    adapter.Fill(table);
                                    return new DataTableToList().Transform<ArticuloJalneliaModel>(table);
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Empties the article table and returns the number of rows removed.
        /// </summary>
        public static async Task<int> DeleteAll()
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "DELETE FROM Articulo";
                        command.CommandType = CommandType.Text;
                        return await command.ExecuteNonQueryAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Copies Softland's ARTICULO, DESCRIPCION, COSTO_PROM_LOC and FABRICANTE columns into
        /// Articulo, Descripcion, Costo and CodigoFabricante, and returns the number of rows copied.
        /// CostoFabricante is not in the input and takes the table's default.
        /// </summary>
        public static async Task<long> BulkCopyData(DataTable table)
        {
            long result = 0;

            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlBulkCopy bulk = new SqlBulkCopy(connection.GetConnection()))
                    {
                        bulk.DestinationTableName = "Articulo";
                        bulk.ColumnMappings.Add("ARTICULO", "Articulo");
                        bulk.ColumnMappings.Add("DESCRIPCION", "Descripcion");
                        bulk.ColumnMappings.Add("COSTO_PROM_LOC", "Costo");
                        bulk.ColumnMappings.Add("FABRICANTE", "CodigoFabricante");

                        // With NotifyAfter = 1 the event fires after every row, so result ends
                        // up holding the last RowsCopied count.
                        bulk.NotifyAfter = 1;
                        bulk.SqlRowsCopied += (sender, args) => result = args.RowsCopied;

                        await bulk.WriteToServerAsync(table);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the edited fields of one article by its code and returns the rows written. An
        /// article not copied yet (the grid lists Softland's) is inserted instead.
        /// </summary>
        public static async Task<int> Save(ArticuloJalneliaModel model)
        {
            using (ApplicationContext context = new ApplicationContext())
            {
                SettingsJalnelia? settings = context.SettingsJalnelia.FirstOrDefault();

                if (settings is null)
                    throw new Exception("Parametros de configuracion JALNELIA no estan definidos");

                using (SqlDataConnection connection = new SqlDataConnection($"Data Source={settings.Servidor};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
                {
                    await connection.OpenAsync();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = @"UPDATE Articulo SET Descripcion = @DESCRIPCION, Costo = @COSTO, CostoFabricante = @COSTOFABRICANTE, CodigoFabricante = @CODIGOFABRICANTE
                                            WHERE Articulo = @ARTICULO;
                                            IF @@ROWCOUNT = 0
                                                INSERT INTO Articulo (Articulo, Descripcion, Costo, CostoFabricante, CodigoFabricante)
                                                VALUES (@ARTICULO, @DESCRIPCION, @COSTO, @COSTOFABRICANTE, @CODIGOFABRICANTE);";
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@ARTICULO", model.Articulo ?? string.Empty);
                        command.Parameters.AddWithValue("@DESCRIPCION", model.Descripcion ?? string.Empty);
                        command.Parameters.AddWithValue("@COSTO", model.Costo);
                        command.Parameters.AddWithValue("@COSTOFABRICANTE", model.CostoFabricante);
                        command.Parameters.AddWithValue("@CODIGOFABRICANTE", model.CodigoFabricante ?? string.Empty);
                        return await command.ExecuteNonQueryAsync();
                    }
                }
            }
        }
    }
}
