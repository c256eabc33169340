/*
 * Hosts the department discount rule popup; the argument constructor wraps the caller's object in
 * a new view model and binds it, and the close button dismisses the window.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for DiscountDepartmentRulePopupView.xaml
    /// </summary>
    [Export]
    public partial class DiscountDepartmentRulePopupView : Window
    {
        DiscountDepartmentRulePopupViewModel objDiscountDepartmentRulePopupViewViewModel;
        /// <summary>
        /// Leaves DataContext unset, so nothing is bound unless a caller assigns one afterwards.
        /// </summary>
        public DiscountDepartmentRulePopupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The argument is passed to the view model as an untyped object and is not checked here.
        /// </summary>
        public DiscountDepartmentRulePopupView(object discountDepartmentRulePopupView)
        {
            InitializeComponent();
            objDiscountDepartmentRulePopupViewViewModel = new DiscountDepartmentRulePopupViewModel(discountDepartmentRulePopupView);
            DataContext = objDiscountDepartmentRulePopupViewViewModel;
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
