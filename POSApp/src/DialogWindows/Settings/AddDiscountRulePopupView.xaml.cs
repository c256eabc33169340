/*
 * Dialog for a class type's discount rules that hands all its work to
 * AddDiscountRulePopupViewModel, stored as DataContext through the viewModel property. The two
 * constructors differ: the add form gives the view model this window, while the edit form gives it
 * the rule instead of the window.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds a discount rule to a class type, or edits the rule passed in.
    /// </summary>
    public partial class AddDiscountRulePopupView : Window
    {
        public AddDiscountRulePopupView(IEventAggregator eventAggregator, ClassType classType)
        {
            InitializeComponent();
            viewModel = new AddDiscountRulePopupViewModel(this, eventAggregator, classType);
        }

        public AddDiscountRulePopupView(DiscountRule discountRule, IEventAggregator eventAggregator, ClassType classType)
        {
            InitializeComponent();
            viewModel = new AddDiscountRulePopupViewModel(discountRule, eventAggregator, classType);
        }

        /// <summary>
        /// Wraps DataContext, so it returns null if DataContext holds anything other than this view
        /// model type.
        /// </summary>
        public AddDiscountRulePopupViewModel viewModel
        {
            get { return DataContext as AddDiscountRulePopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Forwards each selection change of the combo box to the view model's
            // DepartmentSelectionChange.
            viewModel.DepartmentSelectionChange();
        }
    }
}
