/*
 * Code-behind for the customer centers view. The imported view model becomes its DataContext.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CustomerCentersView.xaml
    /// </summary>
    [Export]
    public partial class CustomerCentersView : UserControl, IPartImportsSatisfiedNotification
    {


        [Import]
        public CustomerCentersViewModel viewModel { get { return this.DataContext as CustomerCentersViewModel; } set { this.DataContext = value; } }

        public CustomerCentersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this once imports are set, so checking rdBtn1 here runs its handlers and
        /// bindings with the view model already in DataContext.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
