/*
 * Code-behind for a KDS settings control. Its data context comes entirely from a MEF-imported view
 * model, and the constructor only loads the XAML.
 */
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for KDSSetting.xaml
    /// </summary>
    [Export]
    public partial class KDSSetting : UserControl
    {
        public KDSSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns null whenever the data context is not a KDSSettingViewModel,
        /// including before the import is applied.
        /// </summary>
        [Import]
        public KDSSettingViewModel viewModel
        {
            get { return this.DataContext as KDSSettingViewModel; }
            set { this.DataContext = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
