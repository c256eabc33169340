/*
 * Settings screen exported for MEF and hosted in a Prism region. It takes its view model by
 * property import as the data context, and when Prism navigates away from it, it runs a callback
 * that outside code can assign.
 */
using Microsoft.Practices.Prism.Regions;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    [Export]
    public partial class SettingsView : UserControl, IPartImportsSatisfiedNotification, INavigationAware
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigned by outside code; Prism triggers it through OnNavigatedFrom, and while it is
        /// null leaving the view runs nothing.
        /// </summary>
        public Action OnNavigatedFromSettingsView { get; set; }

        [Import]
        public SettingsViewModel viewModel { get => DataContext as SettingsViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {
           
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Answering true for every request lets Prism reuse this existing instance for any
        /// navigation to this view instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
            // The null-conditional call skips the invoke when no callback has been assigned.
            OnNavigatedFromSettingsView?.Invoke();
            
        }
    }
}
