/*
 * Lists one employee's time cards, page by page, for the date range carried by a clock in/out
 * report row. The three-argument constructor keeps the row, the parent report view model and the
 * event aggregator, then loads the first page at once; the parameterless constructor loads
 * nothing. Each GetNextPageTimeCard call asks for CurrentPage + 1. Its callback appends the
 * StatusApprovel entries to TimeCards on the UI thread and takes the page number and count from
 * the reply.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using POSApp.Models;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Time cards of one employee, opened from a row of the clock in/out report.
    /// </summary>
    [Export(typeof(EmployeeIndividualTimeLogEntryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EmployeeIndividualTimeLogEntryViewModel : ViewModelBase
    {
        private int _totalPages;
        private int _currentPage;
        private ObservableCollection<ClockTab> timeCards = new ObservableCollection<ClockTab>();

        /// <summary>
        /// Supplies AdminUserId and the From/To dates for every request, so it must be set before
        /// GetNextPageTimeCard runs.
        /// </summary>
        public ClockTabReport Employee { get; set; }
        public ClockInOutReportViewModel ReportViewModel { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        public bool ShouldScrollToTop { get; set; }
        /// <summary>
        /// Fifty rows are requested per page unless this is changed before a load.
        /// </summary>
        public int PageSize { get; set; } = 50;

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public ObservableCollection<ClockTab> TimeCards
        {
            get { return timeCards; }
            set
            {
                timeCards = value;
                RaisePropertyChanged("TimeCards");
            }
        }

        public EmployeeIndividualTimeLogEntryViewModel()
        {
        }

        public EmployeeIndividualTimeLogEntryViewModel(ClockTabReport data, ClockInOutReportViewModel clockInOutReportViewModel, IEventAggregator eventAggregator)
        {
            Employee = data;
            ReportViewModel = clockInOutReportViewModel;
            EventAggregator = eventAggregator;
            // CurrentPage is still 0 here, so this first request is for page 1.
            GetNextPageTimeCard();
        }

        /// <summary>
        /// Loads the next page of the employee's time cards within the report row's date range.
        /// </summary>
        public void GetNextPageTimeCard()
        {
            // Dates are sent as yyyy-MM-dd, so any time of day on the report row's dates is
            // dropped.
            POSDataAccess.GetFindUserLog(Employee.AdminUserId, ApplicationData.Instance.SelectedCourse.Club.ClubId, Employee.FromDate.ToString("yyyy-MM-dd"), Employee.ToDate.ToString("yyyy-MM-dd"), CurrentPage + 1, PageSize, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // On other failures nothing changes, so the next call asks for the same page
                // again.
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<TimeCardsResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The page counters move only when entries came back; a reply without
                    // StatusApprovel leaves CurrentPage where it was.
                    if (response?.Record?.StatusApprovel != null)
                    {
                        foreach (var entry in response.Record.StatusApprovel)
                        {
                            TimeCards.Add(entry);
                        }
                        CurrentPage = response.Page;
                        TotalPages = response.TotalPages;
                    }
                }));
            });
        }
    }
}
