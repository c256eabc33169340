/*
 * Dialog window for editing a rack rate schedule, set up the same way as the class rate schedule
 * dialog. The constructor passes itself, the schedule, an edit flag and the event aggregator to a
 * new view model, which becomes the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditRackRateScheduleView.xaml
    /// </summary>
    [Export(typeof(EditRackRateScheduleView))]
    public partial class EditRackRateScheduleView : Window
    {
        [Import]
        public AddEditRackRateScheduleViewModel viewModel { get => this.DataContext as AddEditRackRateScheduleViewModel; set => this.DataContext = value; }

        public EditRackRateScheduleView(RackRateSchedule rACKRateSchedule,bool isEdit, IEventAggregator eventAggregator)
        {
            // The XAML loads first, so the named controls already exist when the view model
            // receives this window.
            InitializeComponent();
            viewModel = new AddEditRackRateScheduleViewModel(this, rACKRateSchedule, isEdit, eventAggregator);
            this.DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
