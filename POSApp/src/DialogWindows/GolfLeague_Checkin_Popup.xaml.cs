/*
 * Popup for checking golfers in to a league event, built around a GolfLeagueCheckinPopupViewModel
 * that is made from the given BanquetEvent and held as the window's DataContext. The longer
 * constructor also passes the event aggregator, tee booking date and optional schedule id on to
 * that view model. Ticking a golfer's checkbox hands that golfer to the view model's Checkin.
 * Unticking a checkbox is ignored while the view model reports a select-all change.
 */
using POSApp.Common;
using POSApp.Controls;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using POSApp.Helpers;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for GolfLeagueCheckinPopup.xaml
    /// </summary>
    [Export]
    public partial class GolfLeagueCheckinPopup : Window
    {
        private IEventAggregator eventAggregator;
        string teebookingdate;
        public GolfLeagueCheckinPopup(BanquetEvent eventobj)
        {
            InitializeComponent();
            viewModel = new GolfLeagueCheckinPopupViewModel(eventobj);
        }

        public GolfLeagueCheckinPopup(BanquetEvent eventobj, string teebookingdate, IEventAggregator eventAggregator, long? eventScheduleId = null)
        {
            InitializeComponent();

            this.eventAggregator = eventAggregator;
            this.teebookingdate = teebookingdate;
            // The view model has to be assigned before the lines below, because the viewModel
            // property reads it back from DataContext.
            viewModel = new GolfLeagueCheckinPopupViewModel(eventobj);
            viewModel.EventAggregator = this.eventAggregator;
            viewModel.TeeBookingDate = this.teebookingdate;
            viewModel.EventScheduleId = eventScheduleId;
        }

        #region "Properties"

        /// <summary>
        /// Backed entirely by DataContext, so it returns null whenever DataContext holds anything
        /// other than this view model type.
        /// </summary>
        [Import]
        public GolfLeagueCheckinPopupViewModel viewModel
        {
            get { return (this.DataContext as GolfLeagueCheckinPopupViewModel); }
            set { this.DataContext = value; }
        }

        #endregion

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
          
        }

        /// <summary>
        /// A single box ticked by hand is not a select-all change, so the flag is cleared first; the
        /// ticked golfer is then checked in.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.IsFromSelectAll = false;
            // The checkbox's CommandParameter carries the golfer; if it is not a GF_Customer, the
            // cast yields null and null is passed to Checkin.
            var golfer = (sender as CheckBox).CommandParameter;
            viewModel.Checkin(golfer as GF_Customer);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecked events raised by a select-all change are skipped; only a hand-made untick
            // sets IsFromEvent.
            if (!viewModel.IsFromSelectAll)
            {
                viewModel.IsFromEvent = true;
                var golfer = (sender as CheckBox).CommandParameter;
            }
        }
    }

}
