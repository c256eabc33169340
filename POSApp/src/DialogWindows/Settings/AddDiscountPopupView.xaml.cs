/*
 * Popup for creating or editing a Discount. The existing-discount constructor passes the model to
 * AddDiscountPopupViewModel, and the new-discount constructor passes the window. Either way the
 * view model becomes the DataContext. Numeric text boxes accept only decimal-looking text. The
 * type combo sets SelectedDiscountType and three visibility strings, which decide whether the
 * fixed, percent or cost-plus-percent input is shown, or none of them for a department-rule
 * discount.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddDiscountPopupView.xaml
    /// </summary>
    [Export]
    public partial class AddDiscountPopupView : Window
    {
        /// <summary>
        /// Editing path: the given Discount is handed to the view model, and the view model is set
        /// as DataContext for the bindings.
        /// </summary>
        public AddDiscountPopupView(Discount obj,IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            this.viewModel = new AddDiscountPopupViewModel(obj, eventAggregator);
            this.DataContext = this.viewModel;
        }
        /// <summary>
        /// Creation path: the view model receives the window rather than a Discount.
        /// </summary>
        public AddDiscountPopupView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            this.viewModel = new AddDiscountPopupViewModel(this, eventAggregator);
            this.DataContext = this.viewModel;
        }

        public AddDiscountPopupViewModel viewModel { get; set; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The candidate text is the box's current text with the keystroke inserted at
            // SelectionStart. With ".5" and the caret at 0, typing "1" gives "1.5", which passes,
            // while typing "a" gives "a.5", which fails and is swallowed by Handled = true.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        private void OnTypeComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without this guard, clearing the combo's selection would make the ToString call
            // below throw.
            if (TypeCombo.SelectedItem == null)
                return;

            string type = TypeCombo.SelectedItem.ToString();
            this.viewModel.SelectedDiscountType = type;
            if(type == "Fixed $")
            {
                this.viewModel.IsPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsCostPlusPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsFixedTxtVisible = System.Windows.Visibility.Visible.ToString();
            }
            else if (type == "Percent")
            {
                this.viewModel.IsFixedTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsCostPlusPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsPercentTxtVisible = System.Windows.Visibility.Visible.ToString();
            }
            else if(type == "Specific Department Rule")
            {
                this.viewModel.IsFixedTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsCostPlusPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
            }
            else
            {
                // Every unmatched type string ends here and shows only the cost-plus-percent
                // input.
                this.viewModel.IsFixedTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsCostPlusPercentTxtVisible = System.Windows.Visibility.Visible.ToString();
            }
        }

    }
}
