/*
 * Supplies the purchase invoice dialog and a converter for its bindings: the window uses a
 * PurchaseInvoicePopupViewModel built from the given id as DataContext, and the converter shows
 * comma-separated text one item per line.
 */
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace POSApp.DialogWindows.Settings
{
    public class EmailWrapConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // "a,b" becomes "a" and "b" on separate lines; a space after a comma stays at the
            // start of the next line.
            return value.ToString().Replace(",", Environment.NewLine);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Edited text passes back unchanged, so line breaks are not turned back into commas.
            return value;
        }
    }

    /// <summary>
    /// Interaction logic for PurchaseInvoicePopup.xaml
    /// </summary>
    [Export]
    public partial class PurchaseInvoicePopup : Window
    {
        long id;
        public PurchaseInvoicePopup(long id)
        {
            InitializeComponent();
            this.id = id;
            viewModel = new PurchaseInvoicePopupViewModel(id);
            this.DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public PurchaseInvoicePopupViewModel viewModel { get; set; }
    }
}
