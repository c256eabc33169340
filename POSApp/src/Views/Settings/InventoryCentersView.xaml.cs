/*
 * Code-behind for the inventory centers view; the view model is imported into DataContext, and
 * rdBtnInv is checked once imports are satisfied.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class InventoryCentersView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public InventoryCentersViewModel viewModel
        {
            get { return (this.DataContext as InventoryCentersViewModel); }
            set
            {
                this.DataContext = value;
            }
        }
        public InventoryCentersView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs after the import has set viewModel, so checking the button occurs with the
        /// DataContext already in place.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtnInv.IsChecked = true;
        }
    }
}
