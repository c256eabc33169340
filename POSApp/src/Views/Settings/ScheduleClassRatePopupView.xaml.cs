/*
 * Code-behind for a window that edits a ClassRuleInfo. The constructor wraps it in a
 * ScheduleClassRatePopupViewModel used as DataContext, and the button closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ScheduleClassRatePopupView.xaml
    /// </summary>
    public partial class ScheduleClassRatePopupView : Window
    {
        /// <summary>
        /// Public, so the opener can read the view model after the window closes; it keeps the
        /// object set in the constructor even if viewModel is later reassigned.
        /// </summary>
        public ScheduleClassRatePopupViewModel scheduleClassRatePopupViewModel;
        public ScheduleClassRatePopupView(ClassRuleInfo classRuleInfo)
        {
            InitializeComponent();
            scheduleClassRatePopupViewModel = new ScheduleClassRatePopupViewModel(classRuleInfo);
            this.DataContext = scheduleClassRatePopupViewModel;
        }


        public ScheduleClassRatePopupViewModel viewModel
        {
            get { return DataContext as ScheduleClassRatePopupViewModel; }
            set { DataContext = value; }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close(); 
        }
    }
}
