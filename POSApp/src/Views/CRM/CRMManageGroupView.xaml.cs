/*
 * Code-behind for an exported user control that keeps its imported view model in DataContext, so
 * XAML bindings target whatever view model the container supplies.
 */
using POSApp.Controls;
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CRMManageGroupView.xaml
    /// </summary>
    [Export]
    public partial class CRMManageGroupView : UserControl
    {
        public CRMManageGroupView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The getter yields null if DataContext holds another type.
        /// </summary>
        [Import]
        public CRMManageGroupViewModel viewModel { get { return this.DataContext as CRMManageGroupViewModel; } set { this.DataContext = value; } }
    }
}
