/*
 * Dialog window that lists a league event's golfers as check-boxes and passes check-ins to its
 * view model. Each constructor builds a fresh view model from the event and stores it as
 * DataContext through the viewModel property. The second constructor also hands the event
 * aggregator, tee booking date and schedule id to that view model, so those values are only set
 * when it is used.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels;
using POSLink;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ActivityLeagueCheckinPopup.xaml
    /// </summary>
    [Export]
    public partial class ActivityLeagueCheckinPopup : Window
    {
        IEventAggregator eventAggregator = null;
        string teebookingdate = "";
        long? eventScheduleId = null;

        /// <summary>
        /// Reads and writes DataContext, so the XAML bindings and this code-behind always share one
        /// view model; reading returns null if DataContext holds some other type.
        /// </summary>
        [Import]
        public ActivityLeagueCheckinPopupViewModel viewModel
        {
            get { return DataContext as ActivityLeagueCheckinPopupViewModel; }
            set { DataContext = value; }
        }

        public ActivityLeagueCheckinPopup(BanquetEvent eventobj)
        {
            InitializeComponent();
            viewModel = new ActivityLeagueCheckinPopupViewModel(eventobj);
        }
        public ActivityLeagueCheckinPopup(BanquetEvent eventobj, long? eventScheduleId, string teebookingdate , IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            this.teebookingdate = teebookingdate;
            this.eventScheduleId = eventScheduleId;
            viewModel =new ActivityLeagueCheckinPopupViewModel(eventobj);
            // These assignments must follow the line above, because the getter reads back the view
            // model just stored in DataContext.
            viewModel.EventAggregator = this.eventAggregator;
            viewModel.TeeBookingDate = this.teebookingdate;
            viewModel.EventScheduleId = this.eventScheduleId;
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Any check clears IsFromSelectAll, so a later individual uncheck is treated as coming
        /// from the user; the ticked golfer is then checked in.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.IsFromSelectAll = false;
            var Fullname = (sender as CheckBox).CommandParameter;
            viewModel.Checkin(Fullname as string);
        }
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // An uncheck that arrives while IsFromSelectAll is set leaves the view model
            // untouched; only one arriving while it is false sets IsFromEvent.
            if (!viewModel.IsFromSelectAll)
            {
                viewModel.IsFromEvent = true;
                var Fullname = (sender as CheckBox).CommandParameter;
            }
        }
    }
}
