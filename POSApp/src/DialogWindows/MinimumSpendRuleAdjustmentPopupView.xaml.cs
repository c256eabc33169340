/*
 * Popup where the user picks an adjustment action from a combo box. The item's text is written to
 * the view model's SelectedActionItem. OK and Close keep that value, while Cancel sets it to null,
 * so whoever reads the view model after closing can tell a cancel apart.
 */
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    public partial class MinimumSpendRuleAdjustmentPopupView : Window
    {
        [Import]
        public MinimumSpendRuleAdjustmentPopupViewModel viewModel
        {
            get { return DataContext as MinimumSpendRuleAdjustmentPopupViewModel; }
            set { DataContext = value; }
        }
        public ICommand OKButtonCommand { get; set; }

        public MinimumSpendRuleAdjustmentPopupView()
        {
            // The view model is assigned before InitializeComponent, so bindings resolve against
            // it from the start.
            viewModel = new MinimumSpendRuleAdjustmentPopupViewModel();
            this.InitializeComponent();
        }

        private void ActionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes the first newly selected entry and expects it to be a ComboBoxItem;
            // Content.ToString yields its displayed text.
            ComboBoxItem selected = e.AddedItems[0] as ComboBoxItem;
            viewModel.SelectedActionItem = selected.Content.ToString();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedActionItem = null;
            this.Close();
        }
    }
}
