/*
 * Dialog window for adding or editing a payment type. Its constructor builds an
 * AddEditPaymentTypesViewModel from the given section list, the refresh callback and the window
 * itself, and installs it as the DataContext so the XAML bindings resolve against it. The close
 * button just closes the window.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Practices.Prism.Events;

using System.Windows.Threading;
using POSApp.Data.DataModels;

using MahApps.Metro.Controls;
using MahApps.Metro;
using Telerik.Windows.Controls;
using Xceed.Wpf.Toolkit;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditPaymentTypes.xaml
    /// </summary>
    [Export]
    public partial class AddEditPaymentTypes : Window, INotifyPropertyChanged
    {

        /// <summary>
        /// Reads and writes DataContext directly, so the getter returns null whenever DataContext
        /// holds something other than this view model type.
        /// </summary>
        public AddEditPaymentTypesViewModel viewModel
        {
            get { return this.DataContext as AddEditPaymentTypesViewModel; }
            set { this.DataContext = value; }
        }

        public AddEditPaymentTypes(PaymentTypesSectionlist paymentTypeSectionlist, EventHandler RefreshPaymentTypeListEvent)
        {
            InitializeComponent();
            this.DataContext = new AddEditPaymentTypesViewModel(paymentTypeSectionlist, RefreshPaymentTypeListEvent, this);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Skips raising when no handler is attached, since invoking a null delegate would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
