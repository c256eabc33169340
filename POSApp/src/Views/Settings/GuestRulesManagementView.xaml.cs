/*
 * Code-behind for a guest rules settings control that limits text input to signed whole numbers
 * and opens import and export menus beside their buttons. MEF first injects the event aggregator.
 * Once imports are satisfied, a new view model is built with that aggregator and becomes the data
 * context, replacing any instance imported through vm. Both button handlers look up a context menu
 * resource by key and anchor it to the clicked button.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Xceed.Wpf.Toolkit;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for GuestRulesManagementView.xaml
    /// </summary>
    [Export]
    public partial class GuestRulesManagementView : UserControl,IPartImportsSatisfiedNotification
    {
        [Import]
        public GuestRulesManagementViewModel vm
        {
            get { return this.DataContext as GuestRulesManagementViewModel; }
            set { this.DataContext = value; }
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// WatermarkTextBox PreviewTextInput allowing "-" key
        /// </summary>
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            WatermarkTextBox txt = sender as WatermarkTextBox;
            // The check runs on the text as it would read after insertion at the caret, for
            // example "12" with "5" typed at caret 1 becomes "152".
            var proposedText = txt.Text.Insert(txt.SelectionStart, e.Text);

            // A lone minus fails the regex below, which needs at least one digit, so it is let
            // through so that a negative number can be started.
            if (proposedText.Equals("-"))
            {
                e.Handled = false;
                return;
            }

            // Accepts any run of sign characters followed by digits, such as "-12" or "+5", and
            // rejects "1-2". Setting Handled to true discards the keystroke.
            Regex _regex = new Regex(@"^[+-]*[0-9]+$");
            e.Handled = !_regex.IsMatch(proposedText);
      
        }

        public void OnImportsSatisfied()
        {
            this.DataContext = new GuestRulesManagementViewModel(EventAggregator);
        }

        /// <summary>
        /// Bulk Import Button Click
        /// </summary>        
        protected void BulkImport_Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;

            Button _Button = sender as Button;

            ContextMenu cm = this.FindResource("GuestImportContextMenu") as ContextMenu;
            cm.PlacementTarget = _Button;
            cm.IsOpen = true;
        }


        /// <summary>
        /// Bulk Export Button Click
        /// </summary>      
        private void BulkExport_Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Button _Button = sender as Button;

            ContextMenu cm = this.FindResource("GuestExportContextMenu") as ContextMenu;
            cm.PlacementTarget = _Button;
            cm.IsOpen = true;
        }


        public GuestRulesManagementView()
        {
            InitializeComponent();
        }
    }
}
