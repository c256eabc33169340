/*
 * Hosts the tax management screen, building its controls from markup and then binding them to a
 * new TaxManagementViewModel.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class TaxManagementView : UserControl
    {
        public TaxManagementView()
        {
            InitializeComponent();
            this.DataContext = new TaxManagementViewModel();
        }
    }
}
