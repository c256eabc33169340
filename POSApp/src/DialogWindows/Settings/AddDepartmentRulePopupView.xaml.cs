/*
 * Popup for creating or editing a department rule of a Discount. One constructor wraps an existing
 * DiscountDepartmentRule, the other starts a new rule and hands the window to the view model. The
 * code-behind restricts numeric boxes to decimal input. It also turns the discount-type combo
 * selection into a type string plus three visibility strings, so exactly one of the fixed, percent
 * or cost-plus-percent inputs is shown. Department combo changes are forwarded to the view model.
 */
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddDepartmentRulePopupView.xaml
    /// </summary>
    [Export]
    public partial class AddDepartmentRulePopupView : Window
    {
        #region Constructors

        /// <summary>
        /// Editing path: the existing rule and its parent Discount go to the view model, which
        /// becomes the DataContext that the XAML bindings use.
        /// </summary>
        public AddDepartmentRulePopupView(DiscountDepartmentRule departmentRule, IEventAggregator eventAggregator, Discount Discounts)
        {
            InitializeComponent();
            this.viewModel = new AddDepartmentRulePopupViewModel(departmentRule, eventAggregator, Discounts);
            this.DataContext = this.viewModel;
        }
        /// <summary>
        /// Creation path: no rule is passed, and the window itself goes to the view model instead.
        /// </summary>
        public AddDepartmentRulePopupView(IEventAggregator eventAggregator, Discount Discounts)
        {
            InitializeComponent();
            this.viewModel = new AddDepartmentRulePopupViewModel(this, eventAggregator, Discounts);
            this.DataContext = this.viewModel;
        }
        #endregion

        #region Properties

        public AddDepartmentRulePopupViewModel viewModel { get; set; }

        #endregion

        #region Event Treeglers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The check runs against the text as it would look after the insertion at the caret,
            // not against the single keystroke. With "12" and the caret at the end, typing "."
            // gives "12." and is allowed, while a second "." gives "12.." and is blocked. An empty
            // result also matches, so deleting down to nothing is never prevented.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        private void OnTypeComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while the combo has no selection, and ToString below would
            // throw on it.
            if (TypeCombo.SelectedItem == null)
                return;

            string type = TypeCombo.SelectedItem.ToString();
            this.viewModel.SelectedDiscountType = type;
            // The choice is made by comparing display strings, so the combo items must read
            // exactly "Fixed $" or "Percent"; the visibility values are stored as strings such as
            // "Collapsed" and "Visible".
            if (type == "Fixed $")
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
            else
            {
                // Any type other than the two above, including an unexpected string, falls through
                // to showing the cost-plus-percent box.
                this.viewModel.IsFixedTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsPercentTxtVisible = System.Windows.Visibility.Collapsed.ToString();
                this.viewModel.IsCostPlusPercentTxtVisible = System.Windows.Visibility.Visible.ToString();
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A department change has no view logic here; the view model's
            // DepartmentSelectionChange handles it.
            this.viewModel.DepartmentSelectionChange();
        }

        #endregion

    }
}
