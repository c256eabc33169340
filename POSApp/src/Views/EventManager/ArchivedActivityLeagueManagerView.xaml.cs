/*
 * MEF exports this grid view of archived activity leagues, which is built on DataUserControl. The
 * imported view model is stored both in DataContext and in the base member viewModelbase. After
 * InitializeComponent has created the XAML grid radgridview, the constructor hands it to
 * radgridviewBase, so base-class code holds both the view model and the grid.
 */
namespace POSApp.Views.EventManager
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using POSApp.Controls;
    using POSApp.ViewModels.EventManager;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Interaction logic for ArchivedActivityLeagueManagerView.xaml
    /// </summary>
    [Export]
    public partial class ArchivedActivityLeagueManagerView : DataUserControl
    {
        [Import]
        public ArchivedActivityLeagueManagerViewModel viewModel
        {
            get => DataContext as ArchivedActivityLeagueManagerViewModel;
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        public ArchivedActivityLeagueManagerView()
        {
            InitializeComponent();
            this.radgridviewBase = this.radgridview;
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {

        }
    }
}
