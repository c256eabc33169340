/*
 * A WPF dashboard control that MEF exports and supplies with its view model through an imported
 * property, which stores the model in DataContext so the XAML bindings use it.
 */
namespace POSApp.Views.CRM
{
    using POSApp.ViewModels.CRM;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CRMDashboardView.xaml
    /// </summary>
    [Export]
    public partial class CRMDashboardView : UserControl
    {
        public CRMDashboardView()
        {
            InitializeComponent();

        }

        [Import]
        public CRMDashboardViewModel viewModel
        {
            get
            {
                // The "as" cast yields null when DataContext is unset or holds another type.
                return this.DataContext as CRMDashboardViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
