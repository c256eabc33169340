/*
 * Code-behind for a member list view that MEF composes: the exported control gets its view model
 * by import, and the setter stores it both in the base class field and as the data context. The
 * constructor gives the named grid to the DataUserControl base. Three click handlers each look up
 * a context-menu resource and open it at the clicked button. CustomerForExcel is a plain row shape
 * whose fields are all held as strings.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Members;
using POSApp.Extensions;
using Telerik.Windows.Controls;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls;

namespace POSApp.Views.Members
{
    [Export]
    public partial class MemberlistView : DataUserControl
    {
        public MemberlistView()
        {
            this.InitializeComponent();
            // The base class works through radgridviewBase, so the grid is assigned only after
            // InitializeComponent has created it.
            this.radgridviewBase = this.radgridview;
        }
              
        [Import]
        public MemberlistViewModel viewModel
        {
            // The getter reads back DataContext, so it yields null if the data context is not a
            // MemberlistViewModel.
            get { return DataContext as MemberlistViewModel; }
            set
            {
                this.viewModelbase = value;
                DataContext = value;
            }
        }

        /// <summary>
        /// Member Excel Export
        /// </summary>
        protected void MemberExcelExport_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marking the event handled stops the click from bubbling to parent elements.
            e.Handled = true;
            Button btn = sender as Button;
            ContextMenu contextMenu = this.FindResource("MemberExcelExportContextMenu") as ContextMenu;
            // PlacementTarget anchors the menu to the button that raised the click, and setting
            // IsOpen then shows it there.
            contextMenu.PlacementTarget = btn;
            contextMenu.IsOpen = true;
        }

        protected void Export_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
            Button button = sender as Button;
            ContextMenu contextMenu = this.FindResource("BulkExportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        protected void Import_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
            Button button = sender as Button;
            ContextMenu contextMenu = this.FindResource("BulkImportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }

    /// <summary>
    /// Export row for customers, with dates, discount and ids kept as text rather than typed
    /// values.
    /// </summary>
    public class CustomerForExcel
    {
        public string CustomerId { get; set; }
        public string GolferId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public string CreatedOn { get; set; }
        public string Discount { get; set; }
    }
}
