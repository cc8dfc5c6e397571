/*
 * At startup, makes sure both local databases exist and copies the global "TERMINOS_CONDICIONES"
 * value into the first local SettingsJalnelia row. It then writes the assembly version to
 * Version.app and always opens the main window with a new HomeViewModel.
 */
using System.IO;
using System.Windows;
using DataSyncSystem;
using Microsoft.EntityFrameworkCore;
using ElroVan.Core.Data;
using ElroVan.Core.Services;
using ElroVan.ViewModels;

namespace ElroVan;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{

    protected override async void OnStartup(StartupEventArgs e)
    {
        // Any failure in the setup steps is shown in a message box, and startup goes on, because
        // the finally block still opens the main window.
        try
        {
            using (ApplicationContext context = new ApplicationContext())
            using (DataSyncDbContext contextSync = new DataSyncDbContext())
            {
                context.Database.EnsureCreated();
                contextSync.Database.EnsureCreated();
               
                var globales = await GlobalSettingService.GetSettings();
                
                // update local config from DB
                if (globales != null)
                {
                    // Null entries and null keys are skipped, and only an exact, case-sensitive
                    // key match is used.
                    var terminos = globales.FirstOrDefault(x => x != null && x.Skey != null && x.Skey.Equals("TERMINOS_CONDICIONES"));
                    var appconfig = await context.SettingsJalnelia.FirstOrDefaultAsync();

                    // If either the local config row or the global entry is missing, nothing is
                    // saved.
                    if (appconfig != null && terminos != null)
                    {
                        appconfig.TerminosCondiciones = terminos.Svalue;
                        await context.SaveChangesAsync();
                    }
                }

                // File.Create truncates an existing Version.app, so the file holds only the
                // current version line.
                using(var writer = new StreamWriter(File.Create(Path.Combine(Environment.CurrentDirectory, "Version.app")), System.Text.Encoding.UTF8)) {                    
                    writer.WriteLine($"{typeof(App).Assembly.GetName().Version}");
                }
            }
        }catch(Exception ex)
        {
            MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            MainWindow window = new MainWindow
            {
                DataContext = new HomeViewModel()
            };
            window.Show();
            base.OnStartup(e);
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        base.OnExit(e);
    }
}
