/*
 * Shows a dialog window for a discount rule, bound to a DiscountRulePopupViewModel built from the
 * ClassType it is given; its close button shuts the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for DiscountRulePopupView.xaml
    /// </summary>
    [Export]
    public partial class DiscountRulePopupView : Window
    {
        public DiscountRulePopupView(ClassType classType)
        {
            // DataContext is set before InitializeComponent, so XAML bindings see the view model
            // as soon as they are created.
            DataContext = new DiscountRulePopupViewModel(classType);
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
