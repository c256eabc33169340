/*
 * A grouped report view exported through MEF, whose imported view model becomes the DataContext.
 * Choosing a group-by entry updates the dropdown caption and runs the view model's grouping
 * command. The export button opens a context menu kept in the resources, placed at the button.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Common;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class GLCodeReportV2View : UserControl
    {
        public GLCodeReportV2View()
        {
            InitializeComponent();
        }

        #region Properties

        [Import]
        public GLCodeReportV2ViewModel viewModel
        {
            get
            {
                return this.DataContext as GLCodeReportV2ViewModel;
            }
            set
            {
                // The getter reads the view model back from DataContext, so it gives null until
                // this setter has run.
                this.DataContext = value;
            }
        }
        /// <summary>
        /// The chosen group-by item's content becomes the button caption and the view model's
        /// grouping, and the dropdown is closed once a choice is made.
        /// </summary>
        private void ListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            RadDropDownButtonGroupBy.Content = ((ListBoxItem)sender).Content;
            viewModel.GroupBySelectionCommand.Execute(RadDropDownButtonGroupBy);
            this.RadDropDownButtonGroupBy.IsOpen = false;
        }
        #endregion

        protected void Export_Button_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click as handled so that it does not bubble further.
            e.Handled = true;
            var button = sender as Button;
            // FindResource throws if no resource has this key, and the as cast gives null if the
            // resource is not a ContextMenu.
            ContextMenu contextMenu = this.FindResource("BulkExportContextMenu") as ContextMenu;
            // Anchors the menu to the button that was clicked, so it opens next to that button.
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }
}
