/*
 * Sets up website tee time booking. The view model is built before InitializeComponent so XAML
 * bindings attach to it. Combo box selections are forwarded to view model commands or properties
 * using each item's content. Preview handlers limit what can be typed into numeric and time boxes.
 * Two buttons scroll the page to its bottom.
 */
using System.ComponentModel.Composition;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Common;
using POSApp.ViewModels.Settings;
using Xceed.Wpf.Toolkit;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for WebsiteTeeTimesView.xaml
    /// </summary>
    [Export]
    public partial class WebsiteTeeTimesView : UserControl
    {
        public WebsiteTeeTimesViewModel viewModel
        {
            get
            {
                return this.DataContext as WebsiteTeeTimesViewModel;
            }
        }

        public WebsiteTeeTimesView()
        {
            this.DataContext = new WebsiteTeeTimesViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Reads the first added item without a count check. The item's content is passed to the
        /// command as-is, not converted to a number.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;
            viewModel.GolfersMaxNumberChangeCommand.Execute(item.Content);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.sViewer.ScrollToBottom();
        }

        private void DayCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, so there is nothing to copy.
            if (e.AddedItems.Count == 0)
                return;
            ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;
            viewModel.SelectIntervalDay = item.Content.ToString();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.sViewer.ScrollToBottom();
        }

        /// <summary>
        /// Checks the text as it would be after inserting at the caret, without removing any
        /// selection, and rejects it if any non-digit appears. For example, "12" plus "a" gives
        /// "12a", which matches and is blocked.
        /// </summary>
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            WatermarkTextBox tb = (WatermarkTextBox)sender;
            string strFulltext = tb.Text.Insert(tb.SelectionStart, e.Text);
            Regex regex = new Regex("[^0-9]");
            e.Handled = regex.IsMatch(strFulltext);
        }

        private void WatermarkTextBox_PreviewTimeInput(object sender, TextCompositionEventArgs e)
        {
            var tb = (TextBox)sender;
            // Unlike the digit filter, the selected text is removed before inserting. With "2" in
            // the box, typing "4" gives "24", which fails the pattern, while "23:5" passes.
            string fullText = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            // Input is suppressed unless the combined text matches this pattern, so only a valid
            // HH:mm time, or a partial entry of one, goes through.
            string regex = @"^([01]?\d|2[0-3])?(:[0-5]?\d?)?$";
            e.Handled = !Regex.IsMatch(fullText, regex);


        }

        /// <summary>
        /// Passes the chosen item's content straight to the view model's booking-limit command.
        /// </summary>
        private void MaxBookingsPerSlot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;
            viewModel.MaximumOnlineBookingsPerSlotCommand.Execute(item.Content);
        }
    }
}
