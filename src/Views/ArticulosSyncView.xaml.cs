/*
 * Copies articles from the Softland catalogue into the local article store when the window loads,
 * using a shared setting as a lock across users. Window_Loaded reads the SYNC_ARTICULOS setting
 * and claims it by writing "FALSE". It then clears and reads the local store, drops catalogue rows
 * whose ARTICULO already exists locally, and bulk-copies the rest. Progress goes to LogSyncListBox
 * through the Dispatcher because the later steps run on pool threads. The flag is set back to
 * "TRUE" after the copy attempt, or in the outer catch if an earlier step throws.
 */
using System.Data;
using System.IO;
using System.Windows;
using ElroVan.Core.Services;

namespace ElroVan.Views;

/// <summary>
/// Lógica de interacción para ArticulosSyncView.xaml
/// </summary>
public partial class ArticulosSyncView : Window
{
    public ArticulosSyncView()
    {
        InitializeComponent();
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        var semaforos = await GlobalSettingService.GetSettings();
        var sync = semaforos.FirstOrDefault(x => x != null && x.Skey != null && x.Skey.Equals("SYNC_ARTICULOS"));
        try
        {
            if (semaforos != null)
            {
                if (sync != null)
                {
                    // The lock is free when Svalue reads true. A false value older than one hour
                    // counts as abandoned: a Supdate 90 minutes ago gives TotalHours 1.5, so the
                    // sync proceeds. Text that is not a boolean makes bool.Parse throw into the
                    // outer catch.
                    if (bool.Parse(sync.Svalue) || (DateTime.Now - sync.Supdate.Value).TotalHours > 1)
                    {
                        // Writing "FALSE" marks the sync as running, so another session that
                        // reaches the check within the hour takes the else branch.
                        sync.Svalue = "FALSE";
                        GlobalSettingService.Update(sync);
                        await Task.Run(() =>
                        {
                            // The Task of the UI work is handed back, so its errors reach the
                            // outer catch.
                            return Dispatcher.Invoke(new Func<Task>(async () =>
                            {
                                LogSyncListBox.Items.Add($"{DateTime.Now:yyyy-MM-dd} LOG DE SINCRONIZACION EN LINEA");
                                LogSyncListBox.Items.Add($"INICIALIZANDO SINCRONIZADOR ESTABLECIENDO CONEXION CON EL CATALOGO DE ARTICULOS");
                                // The validation line is logged only when DeleteAll reports more
                                // than zero affected rows.
                                if (await ArticuloJalneliaService.DeleteAll() > 0)
                                    LogSyncListBox.Items.Add($"VALIDANDO INFORMACION DE ARTICULO LOCALES MOBIPLUS");
                                var softland = ArticuloSoftlandService.GetAllArticulos();
                                var mobiplus = await ArticuloJalneliaService.GetArticulos();
                                if (softland.Rows.Count > 0)
                                {
                                    // A row is deleted when its ARTICULO value is among the local
                                    // Articulo values. ToArray snapshots the matches first,
                                    // because deleting rows while enumerating Rows would change
                                    // the collection under the loop.
                                    foreach (var row in softland.Rows.Cast<DataRow>()
                                                 .Where(x => mobiplus.Select(y => y.Articulo).ToList().Contains(x["ARTICULO"])).ToArray())
                                        row.Delete();
                                    // AcceptChanges removes the rows marked deleted, so Rows.Count
                                    // below counts only what remains; for example, 10 catalogue
                                    // rows with 3 already local leave 7.
                                    softland.AcceptChanges();
                                }

                                LogSyncListBox.Items.Add($"ARTICULOS A SINCRONIZAR {softland.Rows.Count:N}");
                                // The continuation runs off the UI thread, which is why every
                                // access to the list and the progress bar inside it goes through
                                // Dispatcher.Invoke.
                                await Task.Delay(500).ContinueWith(async x =>
                                {
                                    Dispatcher.Invoke(() =>
                                    {
                                        LogSyncListBox.Items.Add($"SINCRONIZANDO ARTICULOS POR FAVOR ESPERE UN MOMENTO ...");
                                    });
                                    var exito = await Task.Run(async () =>
                                    {
                                        try
                                        {
                                            if (softland.Rows.Count > 0)
                                            {
                                                Dispatcher.Invoke(() =>
                                                {
                                                    LogSyncListBox.Items.Add($"SE INICIA EL PROCESAMIENTO DE INFORMACION, POR FAVOR ESPERE UN MOMENTO ...");
                                                });
                                                var bulk = await ArticuloJalneliaService.BulkCopyData(softland);
                                                Dispatcher.Invoke(() =>
                                                {
                                                    LogSyncListBox.Items.Add($"SE HAN PROCESADO {bulk:N} REGISTROS.");
                                                });
                                            }
                                            else
                                            {
                                                Dispatcher.Invoke(() =>
                                                {
                                                    LogSyncListBox.Items.Add($"NO SE HAN ENCONTRADO NUEVOS ARTICULOS PARA SINCRONIZAR.");
                                                });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure in the copy shows the message and returns
                                            // false. That suppresses the success line below, but
                                            // the progress bar still stops.
                                            MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                                            return false;
                                        }
                                        finally
                                        {
                                            // The finally releases the lock on both success and
                                            // failure, so the next session does not have to wait
                                            // out the one-hour timeout.
                                            sync.Svalue = "TRUE";
                                            GlobalSettingService.Update(sync);
                                        }
                                        return true;
                                    });
                                    Dispatcher.Invoke(() =>
                                    {
                                        if (exito)
                                            LogSyncListBox.Items.Add($"PROCESO FINALIZADO CON EXITO!");
                                        SyncProgressBar.IsIndeterminate = false;
                                    });
                                });
                            }));
                        });
                    }
                    else
                    {
                        // Reached when the flag is false and was updated within the last hour,
                        // meaning a sync is treated as running elsewhere.
                        LogSyncListBox.Items.Add($"{DateTime.Now:yyyy-MM-dd} ERROR DE SINCRONIZACION.");

                        MessageBox.Show("EL PROCESO DE SINCRONIZACION NO SE PUDO LLEVAR A CABO DEBIDO A QUE ESTA SIENDO EJECUTADO POR OTRO USUARIO.",
                            "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    // Reached when no setting has the key SYNC_ARTICULOS; nothing is claimed or
                    // changed.
                    MessageBox.Show("ERROR OBTENIENDO LOS PARAMETROS DE SYNCRONIZACION, LA SINCRONIZACION NO PUDO LLEVARSE A CABO", 
                        "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }
        catch (Exception exception)
        {
            if (sync != null)
            {
                // Releasing the flag here covers failures outside the inner try, such as in
                // bool.Parse or while reading and filtering the article tables.
                sync.Svalue = "TRUE";
                GlobalSettingService.Update(sync);
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var filePath = Path.Combine(folder, "log.txt");
                // StreamWriter opened on a path overwrites log.txt, so the desktop file keeps only
                // the latest exception message.
                using (var sw = new StreamWriter(filePath))
                {
                    sw.WriteLine(exception.Message);
                }
            }

            MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
