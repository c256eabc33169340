/*
 * Customer list view built on DataUserControl, plus CustomerForExcel, a row type whose fields are
 * all strings. The constructor gives the grid to the base class, and the viewModel setter stores
 * the model both as viewModelbase and as DataContext. The import and export buttons each open a
 * context menu from the view's resources, anchored to the clicked button.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CRMCustomerView.xaml
    /// </summary>
    [Export]
    public partial class CRMCustomerView : Controls.DataUserControl
    {
        public CRMCustomerView()
        {
            InitializeComponent();

            radgridviewBase = radgridview;
           
        }

        [Import]
        public CRMCustomerViewModel viewModel { get { return this.DataContext as CRMCustomerViewModel; } set { viewModelbase = value; this.DataContext = value; } }
        protected void Import_Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling further. The menu is then fetched
            // by its resource key, placed at the clicked button and opened.
            e.Handled = true;
            Button senderButton = sender as Button;
            ContextMenu bulkImportContextMenu = this.FindResource("BulkImportContextMenu") as ContextMenu; bulkImportContextMenu.PlacementTarget = senderButton; bulkImportContextMenu.IsOpen = true;
        }
        /// <summary>
        /// Searches every descendant of targetApp in the UI Automation tree for elements whose
        /// AutomationId equals automationID and returns all matches, which may be an empty
        /// collection.
        /// </summary>
        private AutomationElementCollection FindElementFromAutomationID(System.Windows.Automation.AutomationElement targetApp, string automationID)
        {
            return targetApp.FindAll(TreeScope.Descendants, new PropertyCondition(AutomationElement.AutomationIdProperty, automationID));
        }
        protected void Export_Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Button senderButton = sender as Button;
            ContextMenu bulkExportContextMenu = this.FindResource("BulkExportContextMenu") as ContextMenu; ; bulkExportContextMenu.PlacementTarget = senderButton; bulkExportContextMenu.IsOpen = true;
        }
    }
    /// <summary>
    /// Flat row shape in which every value, including CreatedOn and Discount, is held as a string.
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
