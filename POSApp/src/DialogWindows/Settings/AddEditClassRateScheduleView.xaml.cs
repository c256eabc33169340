/*
 * Dialog window for adding or editing a class rate schedule. The constructor loads the XAML, then
 * builds a view model from the window itself, the schedule, an edit flag and the event aggregator,
 * and binds it as the data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditClassRateScheduleView.xaml
    /// </summary>
    [Export(typeof(AddEditClassRateScheduleView))]
    public partial class AddEditClassRateScheduleView : Window
    {
        /// <summary>
        /// Reads and writes DataContext directly, so there is no separate backing field, and
        /// assigning it rebinds the whole window.
        /// </summary>
        [Import]
        public AddEditClassRateScheduleViewModel viewModel { get => this.DataContext as AddEditClassRateScheduleViewModel; set => this.DataContext = value; }

        public AddEditClassRateScheduleView(ClassRateSchedule classRateSchedule,bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddEditClassRateScheduleViewModel(this, classRateSchedule, isEdit, eventAggregator);
            this.DataContext = viewModel;
        }
        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
