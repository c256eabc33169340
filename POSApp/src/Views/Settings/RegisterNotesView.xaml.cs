/*
 * Hosts a grid of register notes whose view model comes in through MEF import and is stored both
 * as the DataContext and in viewModelbase. User actions are passed to the view model: Enter in the
 * search box runs a search, sorting and the refresh toggle reload the data, and a double-click or
 * a button press selects the current row. The Previous and Next buttons scroll the grid one line
 * at a time, and every scroll change calls DisplayNavigationArrow.
 */
using log4net;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.Windows.Controls.GridView;
using POSApp.Data;
using POSApp.Controls;
using POSApp.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using POSApp.Helpers;
using Point = System.Windows.Point;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows.Media.Effects;
using POSApp.ViewModels.Settings;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Baml2006;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// for rendering the register notes
    /// </summary>
    [Export]
    public partial class RegisterNotesView : DataUserControl
    {
        [Import]
        public RegisterNotesViewModel viewModel
        {
            // Returns null if the DataContext has been replaced by something other than a
            // RegisterNotesViewModel.
            get { return this.DataContext as RegisterNotesViewModel; }
            set { this.DataContext = value; viewModelbase = value; }
        }

        /// <summary>
        /// intializing instance
        /// </summary>
        public RegisterNotesView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because radgridview is only created there.
            radgridviewBase = radgridview;
        }

        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.Refresh();
        }
        /// <summary>
        /// Static, so the last searched text is shared by every instance of this view.
        /// </summary>
        static string srchtxt;
        private void txtSearchBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // The search runs only on Enter, and marking the key handled stops Enter from
                // reaching any further handlers.
                srchtxt = (sender as Xceed.Wpf.Toolkit.WatermarkTextBox).Text;
                viewModel.Search(srchtxt);
                e.Handled = true;
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // The scroll viewer is looked up in the grid's visual tree; if none is found yet, the
            // null-conditional call does nothing.
            var p = radgridview.ChildrenOfType<Telerik.Windows.Controls.GridView.GridViewScrollViewer>().FirstOrDefault();
            p?.LineUp();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            var p = radgridview.ChildrenOfType<Telerik.Windows.Controls.GridView.GridViewScrollViewer>().FirstOrDefault();
            p?.LineDown();
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            DisplayNavigationArrow();
        }

        private void radgridview_Sorting_1(object sender, GridViewSortingEventArgs e)
        {
            viewModel.Refresh();
        }

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click that leaves no row selected does not call Select.
            if (radgridview.SelectedItem == null)
            {
                return;
            }
            viewModel.Select();
        }

        private void radgridview_RowLoaded(object sender, RowLoadedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the double-click handler, this calls Select without checking for a selected
            // row.
            viewModel.Select();
        }
    }
}
