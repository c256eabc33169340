/*
 * Hosts the dialog for adding or editing a customer portal section. The constructor loads the XAML
 * first and then binds the window to a view model built from the section list, the refresh handler
 * and the window itself. The view model is held only in DataContext, and the viewModel property
 * reads and writes through it. The close button shuts the window without further steps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel;
using POSApp.ViewModels.Settings;
using POSApp.Models;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditCustomerPortalBuilder.xaml
    /// </summary>
    public partial class AddEditCustomerPortalBuilder : Window, INotifyPropertyChanged
    {
        public AddEditCustomerPortalBuilder(CustomerPortalSectionlist customerPortalSectionlist, EventHandler RefreshCustomerPortalBuilderListEvent)
        {
            this.InitializeComponent();
            // Passing this gives the view model a reference to its own window, and setting
            // DataContext after InitializeComponent points every XAML binding at the new view
            // model.
            this.DataContext = new AddEditCustomerPortalBuilderViewModel(customerPortalSectionlist, RefreshCustomerPortalBuilderListEvent, this);
        }


        public AddEditCustomerPortalBuilderViewModel viewModel
        {
            // The as cast yields null when DataContext holds anything other than this view model
            // type.
            get { return DataContext as AddEditCustomerPortalBuilderViewModel; }

            set { this.DataContext = value; }
        }
        private EventHandler refreshCustomerPortalBuilderListEvent;

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is subscribed; with none attached,
        /// nothing happens.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
