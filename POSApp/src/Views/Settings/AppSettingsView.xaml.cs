/*
 * Hosts the app settings screen as a MEF-exported control. MEF sets the imported
 * AppSettingsViewModel as its DataContext, and OnImportsSatisfied does nothing after composition.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;
namespace POSApp.Views.Settings
{
    [Export]
    public partial class AppSettingsView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public AppSettingsViewModel viewModel
        {
            // Reads back through an as cast, so this yields null whenever DataContext holds
            // another type.
            get { return this.DataContext as AppSettingsViewModel; }
            set { this.DataContext = value; }
        }
        public void OnImportsSatisfied()
        {

        }
        public AppSettingsView()
        {
            InitializeComponent();
        }
    }
}
