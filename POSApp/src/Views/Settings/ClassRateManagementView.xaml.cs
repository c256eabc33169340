/*
 * Code-behind for a MEF-exported class rate view that works with a RuleManagementViewModel. After
 * MEF fills EventAggregator, OnImportsSatisfied builds a fresh view model from it and sets it as
 * DataContext, so that instance replaces whatever the vm import assigned. A WatermarkTextBox input
 * filter lets only signed whole numbers through. The two bulk buttons each open a context menu
 * from the control's resources, anchored under the button.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Events;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.Views.Reports;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.ScheduleView;
using Telerik.Windows.Controls;
using Xceed.Wpf.Toolkit;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ClassRateManagementView : UserControl, IPartImportsSatisfiedNotification
    {
        #region Constructors

        public ClassRateManagementView()
        {
            this.InitializeComponent();
        }

        #endregion
        #region Properties

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public RuleManagementViewModel vm
        {
            get { return this.DataContext as RuleManagementViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Event Handling

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as WatermarkTextBox;
            // Builds the text as it would read after this keystroke by inserting the typed
            // characters at the caret.
            var proposedText = textBox.Text.Insert(textBox.SelectionStart, e.Text);

            // A lone minus sign is let through as a first keystroke, since the pattern below needs
            // at least one digit and would block it.
            if (proposedText.Equals("-"))
            {
                e.Handled = false;
                return;
            }

            // Any run of + or - signs followed by one or more digits passes. For example, "-12"
            // and "+-5" are accepted, while "1.5" or "12a" set Handled to true and the keystroke
            // is dropped.
            Regex regex = new Regex("^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(proposedText);
        }
        #endregion
        #region Private section
        public void OnImportsSatisfied()
        {
            // Runs after MEF has set EventAggregator, so the view model gets the injected
            // aggregator rather than null.
            this.DataContext = new RuleManagementViewModel(EventAggregator);
        }
        protected void BulkImport_Button_Click(object sender, RoutedEventArgs e)
        {
            const string BulkImportContextMenuResourceKey = "ClassImportContextMenu";
            // Marks the click handled so it does not bubble further up the element tree.
            e.Handled = true;

            Button button = sender as Button;
            // FindResource throws if no resource has this key, and the as cast yields null if the
            // resource is not a ContextMenu.
            ContextMenu contextMenu = this.FindResource(BulkImportContextMenuResourceKey) as ContextMenu;

            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
        private void BulkExport_Button_Click(object sender, RoutedEventArgs e)
        {
            const string BulkImportContextMenuResourceKey = "ClassExportContextMenu";
            e.Handled = true;

            Button button = sender as Button;
            ContextMenu contextMenu = this.FindResource(BulkImportContextMenuResourceKey) as ContextMenu;

            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
        #endregion
    }
}
