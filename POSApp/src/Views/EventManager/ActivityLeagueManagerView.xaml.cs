/*
 * Wires a grid-based user control to a view model supplied through MEF: the exported view receives
 * the imported view model and keeps it both in viewModelbase and as its DataContext.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.EventManager;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for ActivityLeagueManagerView.xaml
    /// </summary>
    [Export]
    public partial class ActivityLeagueManagerView : DataUserControl
    {
        public ActivityLeagueManagerView()
        {
            this.InitializeComponent();
            // This must follow InitializeComponent, because the named radgridview only exists once
            // the XAML has loaded.
            radgridviewBase = radgridview;
        }

        [Import]
        public ActivityLeagueManagerViewModel viewModel
        {
            get
            {
                // This returns null when DataContext holds anything other than this view model
                // type.
                return DataContext as ActivityLeagueManagerViewModel;
            }
            set
            {
                this.viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
