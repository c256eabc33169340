/*
 * Popup for the settings of a selected role. The parameterised constructor builds a
 * RoleSettingsPopupViewModel from the window, the RoleResponse and the event aggregator and binds
 * it as the DataContext. The close button shuts the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Practices.Prism.Events;

using System.Windows.Threading;
using POSApp.Data.DataModels;

using POSApp.Properties;
using POSApp.Data;
using POSApp.ViewModels;
using System.Drawing.Printing;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for RoleSettingsPopup.xaml
    /// </summary>
    [Export]
    public partial class RoleSettingsPopup : Window
    {
        public RoleSettingsPopupViewModel viewModel { get; set; }

        /// <summary>
        /// The parameterless constructor only loads the XAML: it leaves viewModel null and sets no
        /// DataContext itself, so a caller must assign them.
        /// </summary>
        public RoleSettingsPopup()
        {
            InitializeComponent();
        }

        public RoleSettingsPopup(RoleResponse selectedRolesSettings, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.viewModel = new RoleSettingsPopupViewModel(this, selectedRolesSettings, eventAggregator);
            DataContext = this.viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }       
    }
}
