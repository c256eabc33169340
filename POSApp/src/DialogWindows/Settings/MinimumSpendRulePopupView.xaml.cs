/*
 * Shows the minimum spend rule window for a ClassType, exported for MEF composition, with a
 * MinimumSpendRulePopupViewModel as its data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for MinimumSpendRulePopupView.xaml
    /// </summary>
    [Export]
    public partial class MinimumSpendRulePopupView : Window
    {
        public MinimumSpendRulePopupView(ClassType classType)
        {
            // The data context is assigned before InitializeComponent, so bindings declared in the
            // markup resolve against the view model as soon as they are created.
            DataContext = new MinimumSpendRulePopupViewModel(classType);
            InitializeComponent();
        }

        public MinimumSpendRulePopupViewModel viewModel
        {
            get { return DataContext as MinimumSpendRulePopupViewModel; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
