/*
 * Code-behind for the rack rate control. It filters typed input to signed whole numbers, runs the
 * view model's search on Enter, and opens the import or export context menu at the button that was
 * clicked. MEF first imports the event aggregator and a view model. OnImportsSatisfied then
 * replaces DataContext with a new RACKRateViewModel built from that aggregator, and the viewModel
 * property reads whichever object is DataContext at the time.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class RACKRateView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        public RACKRateView()
        {
            InitializeComponent();
        }
        #region Import/Export
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        [Import]
        public RACKRateViewModel viewModel
        {
            get { return this.DataContext as RACKRateViewModel; }
            set { this.DataContext = value; }
        }
        #endregion Import/Export

        #region HandleFunction
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Xceed.Wpf.Toolkit.WatermarkTextBox watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            string str = watermarkTextBox.Text.Insert(watermarkTextBox.SelectionStart, e.Text);
            // A lone "-" is let through so the user can start typing a negative number; the
            // pattern below needs at least one digit and would otherwise block it.
            if (str.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            // Accepts any run of signs followed by digits, such as "-12" or "+5"; "5a" or "1.5"
            // fail and are blocked by setting Handled.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(str);
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tb = sender as TextBox;
                // SearchName is assigned before the command runs, so the search uses the text just
                // typed, and the view model itself is passed as the command parameter.
                viewModel.SearchName = tb.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }

        public void OnImportsSatisfied()
        {
            // From here on, DataContext and the viewModel getter refer to this new instance rather
            // than the one MEF imported.
            this.DataContext = new RACKRateViewModel(EventAggregator);
        }

        protected void Import_Button_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not route further up the element tree.
            e.Handled = true;
            System.Windows.Controls.Button lnkMenu = sender as System.Windows.Controls.Button;
            ContextMenu contextMenu = FindResource("RackImportContextMenu") as ContextMenu;
            // The menu is looked up by key in the control's resources; setting PlacementTarget and
            // IsOpen shows it on a normal button click, with no right-click needed.
            contextMenu.PlacementTarget = lnkMenu;
            contextMenu.IsOpen = true;
        }
        private void btnBulkExport_Click(object sender, RoutedEventArgs e)
        {
                e.Handled = true;
            System.Windows.Controls.Button lnkMenu = sender as System.Windows.Controls.Button;
            // Same steps as the import button, using the export menu resource.
            ContextMenu contextMenu = FindResource("RackExportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = lnkMenu;
            contextMenu.IsOpen = true;
        }
        #endregion HandleFunction
    }
}
