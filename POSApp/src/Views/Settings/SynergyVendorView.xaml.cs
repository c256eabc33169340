/*
 * MEF-exported control whose imported view model becomes its DataContext, so the bindings read
 * from whatever instance the container supplies; the constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// The vendors synced from Synergy, each editable.
    /// </summary>
    [Export]
    public partial class SynergyVendorView : UserControl
    {
        public SynergyVendorView()
        {
            InitializeComponent();
        }

        [Import]
        public SynergyVendorViewModel ViewModel
        {
            get { return this.DataContext as SynergyVendorViewModel; }
            set { this.DataContext = value; }
        }
    }
}
