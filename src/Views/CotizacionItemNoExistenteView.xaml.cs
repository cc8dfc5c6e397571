/*
 * Collects quantity, code, description and unit price for a quotation line typed in by hand,
 * checks them, and on success stores a new CotizacionLineaModel in Linea and sets DialogResult to
 * true. The caller reads Linea after the dialog returns true; while any check fails the window
 * stays open and Linea is left unchanged.
 */
using Microsoft.EntityFrameworkCore;
using ElroVan.Models;
using System;
using System.Windows;

namespace ElroVan.Views
{
    /// <summary>
    /// Interaction logic for CotizacionItemNoExistenteView.xaml
    /// </summary>
    public partial class CotizacionItemNoExistenteView : Window
    {
        
        /// <summary>
        /// Set only once every check in AddCotizacionButton_Click passes; otherwise it keeps its
        /// prior value, null by default.
        /// </summary>
        public CotizacionLineaModel Linea { get; set; }
        
        public CotizacionItemNoExistenteView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Checks quantity, code, description and price in that order, stopping at the first empty
        /// one and moving focus to it; text of only spaces is not empty here and fails later at
        /// parsing instead.
        /// </summary>
        private void AddCotizacionButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CantidadTextBox.Text))
            {
                MessageBox.Show(@"CANTIDAD NO ESTABLECIDA", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                CantidadTextBox.Focus();
                return;
            }

            if (string.IsNullOrEmpty(CodigoTextBox.Text))
            {
                MessageBox.Show(@"CODIGO NO ESTABLECIDO", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                CodigoTextBox.Focus();
                return;
            }

            if (string.IsNullOrEmpty(DescripcionTextBox.Text))
            {
                MessageBox.Show(@"DESCRIPCION NO ESTABLECIDA", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                DescripcionTextBox.Focus();
                return;
            }

            if (string.IsNullOrEmpty(PrecioTextBox.Text))
            {
                MessageBox.Show(@"PRECIO UNITARIO NO ESTABLECIDO", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                PrecioTextBox.Focus();
                return;
            }

            // Parsing follows the current culture, and a parse failure shows a message but does
            // not move focus.
            if (int.TryParse(CantidadTextBox.Text, out int cantidad))
            {
                if (decimal.TryParse(PrecioTextBox.Text, out decimal precio))
                {
                    // Precio is the entered price divided by 1.13 when DesglosarIvaCheckBox is
                    // checked and by 1.1 otherwise, while Subtotal multiplies the undivided entry:
                    // 113 with the box checked and quantity 2 gives Precio 100 and Subtotal 226.
                    // The typed code goes to CodFabricante, Codigo stays empty, and each line gets
                    // a fresh GUID id.
                    Linea = new CotizacionLineaModel()
                    {
                        CotizacionLineaId = $"{Guid.NewGuid()}",
                        Cantidad = cantidad,
                        Codigo = string.Empty,
                        Precio = precio / (DesglosarIvaCheckBox.IsChecked == true ? 1.13m : 1.1m),
                        CodFabricante = CodigoTextBox.Text,
                        Descripcion = DescripcionTextBox.Text,
                        Subtotal = precio * cantidad,
                        NativeSource = false,
                        NoAplicaPorcentajeVentas = NoAplicaPorcentajePrecioVentaCheckBox.IsChecked == true,
                    };

                    // Setting DialogResult closes a window opened with ShowDialog and makes that
                    // call return true.
                    DialogResult = true;
                }
                else
                {
                    MessageBox.Show(@"PRECIO UNITARIO DEBE CONTENER UNICAMENTE VALORES NUMERICOS", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show(@"CANTIDAD DEBE CONTENER UNICAMENTE VALORES NUMERICOS", @"ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
