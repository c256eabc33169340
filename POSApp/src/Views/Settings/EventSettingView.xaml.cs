/*
 * MEF-exported event settings control that checks the element named setting once its view model
 * has been imported as DataContext, so that option starts selected.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for EventSettingView.xaml
    /// </summary>
    [Export]
    public partial class EventSettingView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public EventSettingViewModel viewModel
        {
            get { return DataContext as EventSettingViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EventSettingView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Doing this here rather than in the constructor means the DataContext is already set when
        /// the check takes effect.
        /// </summary>
        public void OnImportsSatisfied()
        {
            setting.IsChecked = true;
        }

        private void departmentType_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }
    }
}
