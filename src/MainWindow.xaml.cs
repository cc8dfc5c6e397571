/*
 * Hosts the sidebar navigation. Each section's radio button loads a new view and view model into
 * the MainContent frame and disables itself while checked, and the Unchecked handler enables it
 * again. The Settings section and mouse-ups on the main dock panel require a log-in. The log-in
 * state is the Autenticado flag of the HomeViewModel held as the window's DataContext. A
 * successful log-in is recorded through AplicacionUserService, and log-off restarts the process.
 */
using DocumentFormat.OpenXml.Bibliography;
using Microsoft.EntityFrameworkCore;
using ElroVan.Core.Data;
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using ElroVan.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Acts only when the click left the button checked; IsEnabled then becomes !true, which is
    /// false. A new view model is created on every visit, so the page starts fresh each time.
    /// </summary>
    private void RequisicionesRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new OrdenServicioView() { DataContext = new OrdenServicioViewModel() });
        }
    }

    private void ListaPreciosRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new ListaPreciosView() { DataContext = new ListaPrecioViewModel() });
        }
    }

    /// <summary>
    /// Does nothing unless DataContext is a HomeViewModel, and shows the credentials dialog only
    /// when not yet authenticated. An earlier successful log-in skips straight to navigation.
    /// </summary>
    private async void SettingsRadioButton_Click(object sender, RoutedEventArgs e)
    {
        var context = this.DataContext as HomeViewModel;

        if (context != null)
        {
            bool authenticated = context.Autenticado;

            if (!authenticated)
            {
                using (var db = new ApplicationContext())
                {                   

                    // The lookup path depends on whether any local settings row exists: if one
                    // does, the user comes from UsuarioService; if none does, the local Usuarios
                    // table is checked.
                    if (db.SettingsJalnelia.Any()) {
                        var dialog = new AuthBuilderView();
                        if (dialog.ShowDialog() == true)
                        {
                            var user = UsuarioService.GetUsuario(dialog.Username ?? string.Empty);

                            // An unknown username returns here, before the checked-state handling
                            // further down.
                            if(user == null)
                            {
                                MessageBox.Show("CREDENCIALES NO AUTENTICADAS", "ALERTA", MessageBoxButton.OK, MessageBoxImage.Warning);
                                ShowUnauthorized();
                                return;
                            }

                            // A null stored password counts as failure; otherwise the passwords
                            // must match exactly, case-sensitive.
                            authenticated = user.Password?.Equals(dialog.Password) ?? false;
                            context.Autenticado = authenticated;
                            if (authenticated)
                                SetUsuarioAutenticado(user);
                        }                      
                    } else
                    {
                        // All local users are loaded and then filtered in memory by exact
                        // username.
                        var users = await db.Usuarios.ToListAsync();
                        var dialog = new AuthBuilderView();
                        if (dialog.ShowDialog() == true)
                        {                      
                            var user = users.Where(x => x.Username == dialog.Username).FirstOrDefault();

                            if(user != null && user.Password != null)
                            {
                                authenticated = user.Password.Equals(dialog.Password);
                                context.Autenticado = authenticated;
                                // Only the name and username are copied into a new
                                // UsuarioJalneliaModel, with UserLevelId set to -1.
                                if (authenticated)
                                    SetUsuarioAutenticado(new UsuarioJalneliaModel() { Nombre = user.Nombre, Username = user.Username, UserLevelId = -1});           
                            }
                        }
                    }                    
                }
            }

            // A cancelled dialog or a wrong password leaves authenticated false and goes to the
            // else branch. Unlike the other section handlers, this path navigates whenever
            // IsChecked has a value.
            if (authenticated)
            {
                var rdb = sender as RadioButton;

                if (rdb != null && rdb.IsChecked.HasValue)
                {
                    rdb.IsEnabled = !rdb.IsChecked.Value;
                    MainContent.Navigate(new SettingsView());
                }
            }
            else
            {
                var rdb = sender as RadioButton;

                if (rdb != null && rdb.IsChecked.HasValue)
                {
                    // The button is unchecked so that Settings does not stay selected after a
                    // refused log-in.
                    rdb.IsChecked = false;
                    ShowUnauthorized();
                }
            }
        }
    }

    /// <summary>
    /// IsChecked is false here, so IsEnabled becomes true and the section can be selected again
    /// after another one was chosen.
    /// </summary>
    private void SideBarRadioButton_Unchecked(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
        }
    }

    /// <summary>
    /// The initial page is HomeView, shown only after the database check finishes.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        using (var db = new ApplicationContext())
        {
            await db.Database.EnsureCreatedAsync();
            MainContent.Navigate(new HomeView());
        }       
    }

    private void ArticulosRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new ArticulosView() { DataContext = new ArticulosViewModel() });
        }
    }

    private void ConsumosRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new ConsumosView() { DataContext = new ConsumosViewmodel() });
        }
    }

    private void ReportesRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new ReportesView());
        }
    }

    private void CotizacionesRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new CotizacionesView() { DataContext = new CotizacionViewModel() });
        }
    }

    private void TrasladosRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new TrasladosView() { DataContext = new TrasladoViewModel() });
        }
    }

    private void FacturasRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new FacturasView() { DataContext = new FacturasViewModel() });

        }
    }

    /// <summary>
    /// Any mouse-up on the dock panel prompts for a log-in while not authenticated. Once
    /// Autenticado is true, the call does nothing.
    /// </summary>
    private void MainDockPanel_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        AutenticarApp();
    }

    private void AutenticarApp()
    {
        var context = this.DataContext as HomeViewModel;

        if (context != null && context.Autenticado == false)
        {
            var dialog = new AuthBuilderView();
            if (dialog.ShowDialog() == true)
            {
                UsuarioJalneliaModel? user = null;
                try
                {
                    user = UsuarioService.GetUsuario(dialog?.Username ?? string.Empty);
                }
                catch (Exception)
                {
                    // Without JALNELIA settings or connection the log-in is refused below.
                }

                // On success the flag is set and the user is recorded before the frame returns to
                // HomeView.
                if (user != null && string.Equals(user.Password, dialog?.Password))
                {
                    context.Autenticado = true;
                    SetUsuarioAutenticado(user);
                    MainContent.Navigate(new HomeView());
                }
                else
                {
                    ShowUnauthorized();
                    MessageBox.Show("LAS CREDENCIALES INGRESADAS NO FUERON VALIDADAS, NOMBRE DE USUARIO O CONTRASEÑA INCORRECTOS", "ERROR DE AUTENTICACION", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
            else
            {
                // A cancelled dialog also shows the Unauthorized page, without any message.
                ShowUnauthorized();
            }
        }
    }

    private void ShowUnauthorized()
    {
        this.MainContent.Navigate(new Unauthorized());
    }

    /// <summary>
    /// Logging off works by restarting the application: it asks for shutdown and then launches the
    /// same executable again. If the executable path can't be read, nothing happens.
    /// </summary>
    private void LogOffRadioButton_Click(object sender, RoutedEventArgs e)
    {

        var path = System.Diagnostics.Process.GetCurrentProcess()?.MainModule?.FileName;

        if (!string.IsNullOrEmpty(path))
        {
            App.Current.Shutdown();
            System.Diagnostics.Process.Start(path);
        }
    }

    private void EntregasRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new EntregasView() { DataContext = new EntregasViewModel() });

        }
    }

    /// <summary>
    /// Both log-in paths, in the Settings handler and in AutenticarApp, record the user through
    /// this one shared instance.
    /// </summary>
    private void SetUsuarioAutenticado(UsuarioJalneliaModel usuario) =>
        AplicacionUserService.Instance.SetAuthenticatedUser(usuario);

    /// <summary>
    /// Follows the same check, disable and navigate pattern as the other section buttons.
    /// </summary>
    private void AutomataMensajeriaRadioButton_Click(object sender, RoutedEventArgs e)
    {
        RadioButton? rdb = sender as RadioButton;

        if (rdb != null && rdb.IsChecked.HasValue && rdb.IsChecked.Value)
        {
            rdb.IsEnabled = !rdb.IsChecked.Value;
            MainContent.Navigate(new AutomataMensajeriaView() { DataContext = new AutomataMensajeriaViewModel() });

        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        
    }
}
