/*
 * A settings view for tee-time periods. MEF supplies its view model, which becomes the
 * DataContext. Selecting a period runs the view model's period-changed command. The previous and
 * next buttons move that selection one step without going past either end of the list. A time text
 * box is cleared, with an alert, whenever its text contains a decimal point.
 */
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TeeTimeView.xaml
    /// </summary>
    [Export]
    public partial class TeeTimeView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Getter and setter both go through DataContext, so the imported model and the XAML
        /// bindings always share one object; reading it before import returns null.
        /// </summary>
        [Import]
        public TeeTimeViewModel viewModel
        {
            set
            {
                DataContext = value;
            }
            get
            {
                return DataContext as TeeTimeViewModel;
            }
        }

        public void OnImportsSatisfied()
        {

        }

        public TeeTimeView()
        {
            InitializeComponent();
        }

        private void lstBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so marking it handled keeps an inner
            // list's selection change from reaching parent selectors such as periods_listbox.
            e.Handled = true;
        }

        private void periods_listbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            viewModel.TeePeriodChangedCommand.Execute(null);
        }

        private void TextBoxSetTime_KeyUp(object sender, KeyEventArgs e)
        {
            var tb = ((TextBox)sender);
            // KeyUp fires after the text has changed, so the check sees the typed dot; the whole
            // text is cleared, not just the dot.
            if(tb.Text.Contains("."))
            {
                RadWindow.Alert("Decimal value not allowed");
                tb.Text = string.Empty;
            }
            
        }

        private void prevButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex stays at 0 on the first item, and -1 with no selection is left alone.
            if (periods_listbox.SelectedIndex > 0)
            {
                periods_listbox.SelectedIndex--;
            }
            // Scrolls even when the index did not change, so the current item is brought back into
            // view.
            periods_listbox.ScrollIntoView(periods_listbox.SelectedItem);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            if (periods_listbox.SelectedIndex < periods_listbox.Items.Count - 1)
            {
                periods_listbox.SelectedIndex++;
            }
            periods_listbox.ScrollIntoView(periods_listbox.SelectedItem);
        }
    }
}
