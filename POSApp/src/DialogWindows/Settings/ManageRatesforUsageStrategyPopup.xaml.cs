/*
 * Window that binds ManageRatesforUsageStrategyPopupViewModel, built from one punch card usage
 * strategy, as its DataContext. Unlike most dialogs here, it does not give the view model the
 * window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Lists and edits the punch card rates that one usage strategy applies to.
    /// </summary>
    public partial class ManageRatesforUsageStrategyPopup : Window
    {
        public ManageRatesforUsageStrategyPopup(PunchCardTypeRateUsageStrategy punchCardTypeRateUsageStrategy)
        {
            InitializeComponent();
            viewModel = new ManageRatesforUsageStrategyPopupViewModel(punchCardTypeRateUsageStrategy);
        }

        /// <summary>
        /// Both accessors go through DataContext, so assigning this property is what binds the XAML
        /// to the view model.
        /// </summary>
        public ManageRatesforUsageStrategyPopupViewModel viewModel
        {
            get { return DataContext as ManageRatesforUsageStrategyPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
