/*
 * An MEF-exported grid view. It hands its radgridview and its imported MobileUsersViewModel to the
 * DataUserControl base, through radgridviewBase and viewModelbase, and binds the same view model
 * as its DataContext.
 */
namespace POSApp.Views.CRM
{
    using POSApp.Controls;
    using POSApp.ViewModels.CRM;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MobileUsersView.xaml
    /// </summary>
    [Export]
    public partial class MobileUsersView : DataUserControl
    {
        public MobileUsersView()
        {
            InitializeComponent();
            // Set after InitializeComponent, because radgridview exists only once the XAML has
            // loaded.
            radgridviewBase = radgridview;
        }

        [Import]
        public MobileUsersViewModel viewModel
        {
            get { return this.DataContext as MobileUsersViewModel; }
            set {
                   viewModelbase = value;
                   this.DataContext = value;
                }
        }
    }
}
