/*
 * Loads, for the selected course, a no-show count per person over the eight days ending at
 * SelectedtDate, and prints those counts as a summary receipt. ViewLoaded calls PopulateRecords,
 * which sends ClubId, From and To to POSDataAccess. On an OK response it replaces
 * NoShowSummaryCollection with the deserialized rows. PrintReceipt reads that collection and
 * SelectedtDate as they stand, so it prints the rows of the last load under a span label rebuilt
 * from the current date. IsBusy is set before the request and cleared through the dispatcher when
 * the callback runs, whatever the status.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(NoShowSummaryViewModel))]
    public class NoShowSummaryViewModel : ViewModelBase
    {

        bool _IsBusy;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand PrintRecieptCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        DateTime _selectedtDate;
        /// <summary>
        /// The end of the span for both loading and the receipt label. Its setter only raises
        /// PropertyChanged, so changing the date does not reload the rows until PopulateRecords
        /// runs again.
        /// </summary>
        public DateTime SelectedtDate
        {
            get { return _selectedtDate; }
            set
            {
                _selectedtDate = value;
                RaisePropertyChanged(nameof(SelectedtDate));
            }
        }

        ObservableCollection<NoShowSummary> _noShowSummaryCollection;
        public ObservableCollection<NoShowSummary> NoShowSummaryCollection
        {
            get
            {
                return _noShowSummaryCollection;
            }
            set
            {
                _noShowSummaryCollection = value;
                RaisePropertyChanged(nameof(NoShowSummaryCollection));
            }
        }
        ObservableCollection<TeeBookingDemo> _teeBookings;
        public ObservableCollection<TeeBookingDemo> TeeBookings
        {
            get
            {
                return _teeBookings;
            }
            set
            {
                _teeBookings = value;
                RaisePropertyChanged(nameof(TeeBookings));
            }
        }


        [ImportingConstructor]
        public NoShowSummaryViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            PrintRecieptCommand = new DelegateCommand(PrintReceipt);
            // Starts at the current date and time, not at midnight.
            SelectedtDate = DateTime.Now;
        }

        private void ViewLoaded()
        {
            PopulateRecords();
        }

        private void PrintReceipt()
        {
            // The label repeats the AddDays(-7) span of PopulateRecords from the current
            // SelectedtDate. If the date changed after the last load, the label and the printed
            // rows can describe different spans.
            var printData = new DailyCourseSummaryData
            {
                Date = SelectedtDate.AddDays(-7).ToString("yyyy-MM-dd") + " - " + SelectedtDate.ToString("yyyy-MM-dd"),
                Summary = NoShowSummaryCollection?.Select(x => new DailyCourseSummary { Key = x.FirstName + " " + x.LastName, Value = x.TotalNoShows.ToString() }).ToList()
            };
            new PrintDailyCourseSummaryReceipt(printData) { Title = "No Show Summary" }.Print();
        }

        private void PopulateRecords()
        {
            IsBusy = true;
            // The course ID is sent as ClubId. The membership report uses Club.ClubId instead.
            var clubId = ApplicationData.Instance.SelectedCourse.ID;
            // AddDays(-7) from SelectedtDate spans eight calendar days. With the 10th chosen, the
            // span is the 3rd to the 10th.
            var fromDate = SelectedtDate.AddDays(-7).ToString("yyyy-MM-dd");
            var toDate = SelectedtDate.ToString("yyyy-MM-dd");
            POSDataAccess.GetNoShowSummaryData(new { ClubId = clubId, From = fromDate, To = toDate }, (xx) =>
            {
                // This check runs before the status branches below, so Unauthorized and every
                // other failure also clear IsBusy.
                if (xx.StatusCode != HttpStatusCode.OK)
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => IsBusy = false));
                // Unauthorized logs out. Any status other than OK shows a generic message box.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    LogoutonUnAuthorizedAccess();
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // IsBusy is cleared through the dispatcher because the callback may run off
                    // the UI thread. The collection below is assigned directly.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));
                    var response = JsonConvert.DeserializeObject<NoShowSummaryResponseBody>(xx.Content);
                    // The collection is replaced, not filled in place, so bindings refresh through
                    // the NoShowSummaryCollection PropertyChanged.
                    NoShowSummaryCollection = new ObservableCollection<NoShowSummary>(response.Record.NoShowSummary);
                }
                else
                    MessageBox.Show("Something went wrong");
            });
        }
    }
}
