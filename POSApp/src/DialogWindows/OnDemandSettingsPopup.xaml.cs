/*
 * Settings dialog for on-demand ordering whose DataContext is an OnDemandSettingPopupViewModel. It
 * copies the chosen order-day text into the view model and limits the cancellation-time box to
 * digits.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using POSApp.ViewModels.Ondemand;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class OnDemandSettingsPopup : Window, IComponentConnector
    {
        Point startPoint;
        [Import]
        public OnDemandSettingPopupViewModel viewModel
        {
            get { return this.DataContext as OnDemandSettingPopupViewModel; }
            set { this.DataContext = value; }
        }
        public OnDemandSettingsPopup()
        {
            InitializeComponent();
            // This replaces any DataContext set by InitializeComponent. If a composition container
            // later fills the [Import] property, that setter swaps in the imported view model.
            this.viewModel = new OnDemandSettingPopupViewModel();
        }
        private void CloseBtn_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void DayCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and then the view model keeps its
            // previous day.
            if (e.AddedItems.Count == 0)
                return;
            var test = e.AddedItems[0] as ComboBoxItem;

            this.viewModel.SelectOrderDay = test.Content.ToString();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        #region :: OrderTime :: 
        private void OrderCancellationTimeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            // "[^0-9]+" matches any run of non-digits, so typing "7" passes while "a" or "-" is
            // marked handled and rejected.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void OrderCancellationTimeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        #endregion

    }
}
