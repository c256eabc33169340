/*
 * Dialog for adding or editing a mobile app section. The constructor wraps the
 * MobileAppSectionlist, the refresh event handler and the window in an
 * AddEditMobileAppBuilderViewModel that serves as DataContext. The window implements
 * INotifyPropertyChanged itself, and its close button closes it.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMobileAppBuilder.xaml
    /// </summary>
    public partial class AddEditMobileAppBuilder : Window, INotifyPropertyChanged
    {
        #region Constructors
        public AddEditMobileAppBuilder(MobileAppSectionlist mobileAppSectionlist, EventHandler RefreshMobileAppBuilderListEvent)
        {
            this.InitializeComponent();
            // Saving and list refreshing are left to the view model, which receives the refresh
            // handler and this window.
            this.DataContext = new AddEditMobileAppBuilderViewModel(mobileAppSectionlist, RefreshMobileAppBuilderListEvent, this);
        }
        #endregion
        #region Methods
        public AddEditMobileAppBuilderViewModel viewModel
        {
            // The property stores nothing itself; a DataContext of any other type makes the getter
            // return null.
            set { this.DataContext = value; }
            get { return this.DataContext as AddEditMobileAppBuilderViewModel; }
        }
        #endregion

        #region Trigger
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // PropertyChanged is raised only when it has subscribers; with none it is null and
            // calling it would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Envent Handlers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

    }
}
