/*
 * Shows the clock in/out hours of the selected course's club employees for a From/To range,
 * appending pages of PageSize rows to LogTimeList. The view-loaded, filter, week and clear
 * commands all end in OnFilter. OnFilter checks the range, restarts at page 1 with a fresh list
 * and requests data. NextPageCommand advances while pages remain. PopulateRecords sends the dates,
 * page and club, sets IsBusy, and its callback appends rows and records TotalPages on the UI
 * thread. Choosing a row opens that employee's time log dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views.Reports;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Clock in/out hours of the club's employees in a date range, one page at a time.
    /// </summary>
    [Export(typeof(ClockInOutReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClockInOutReportViewModel : ViewModelBase
    {
        private DateTime fromDate;
        private DateTime toDate;
        private int _totalPages;
        private int _currentPage;
        private bool _IsBusy;
        private ObservableCollection<ClockTabReport> logTimeList = new ObservableCollection<ClockTabReport>();

        /// <summary>
        /// Filled by MEF composition through [Import] after the constructor has run, so it is not
        /// available inside the constructor.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand OpenIndividualEmpoyeeTimeLogCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand NextPageCommand { get; set; }

        public DateTime FromDate
        {
            get { return fromDate; }
            set
            {
                fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        public DateTime ToDate
        {
            get { return toDate; }
            set
            {
                toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Not a notifying property; it is sent with every request and set to 50 by the
        /// constructor.
        /// </summary>
        public int PageSize { get; set; }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<ClockTabReport> LogTimeList
        {
            get { return logTimeList; }
            set
            {
                logTimeList = value;
                RaisePropertyChanged("LogTimeList");
            }
        }

        public ClockInOutReportViewModel()
        {
            // Starts as a one-day range of today at page 1.
            PageSize = 50;
            CurrentPage = 1;
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;
            ViewLoadedCommand = new DelegateCommand(OnFilter);
            FilterCommand = new DelegateCommand(OnFilter);
            OpenIndividualEmpoyeeTimeLogCommand = new DelegateCommand<ClockTabReport>(OpenIndividualEmpoyeeTimeLog);
            // The week covers seven days including today: if today is the 10th, From becomes the
            // 4th and To the 10th.
            WeekViewCommand = new DelegateCommand(() => { FromDate = DateTime.Today.AddDays(-6); ToDate = DateTime.Today; OnFilter(); });
            ClearSearchCommand = new DelegateCommand(() => { FromDate = DateTime.Today; ToDate = DateTime.Today; OnFilter(); });
            // TotalPages is 0 until a reply arrives, so this does nothing before the first load.
            // Later, with CurrentPage 2 of 3 it loads page 3, and at page 3 of 3 it does nothing.
            NextPageCommand = new DelegateCommand(() => { if (CurrentPage < TotalPages) GetNextPage(); });
        }

        private void OnFilter()
        {
            // Equal dates pass; only a From later than To is rejected, with a message box and no
            // request.
            if (FromDate > ToDate)
            {
                MessageBox.Show("From date should be less than To date", "Fenvoria");
                return;
            }
            CurrentPage = 1;
            // A new collection replaces the old one instead of clearing it; the setter raises
            // LogTimeList so the bound grid switches to it.
            LogTimeList = new ObservableCollection<ClockTabReport>();
            PopulateRecords();
        }

        public void GetNextPage()
        {
            // CurrentPage is advanced before the request, so it names the page being asked for.
            CurrentPage += 1;
            PopulateRecords();
        }

        private void PopulateRecords()
        {
            // ClockTabReport also serves as the request body, with only these five fields set.
            var requestBody = new ClockTabReport
            {
                FromDate = FromDate,
                ToDate = ToDate,
                PageIndex = CurrentPage,
                PageSize = PageSize,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            // IsBusy is set back to false in the dispatched success path below.
            IsBusy = true;
            POSDataAccess.GetTimeLogReport(requestBody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
                var response = JsonConvert.DeserializeObject<RootlogListOfAll>(xx.Content);
                // LogTimeList is bound to the view, so rows are added on the UI dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A reply without records still updates TotalPages, and a null response sets
                    // it to 1.
                    if (response?.Record?.ClockTabReport != null)
                    {
                        foreach (var entry in response.Record.ClockTabReport)
                        {
                            LogTimeList.Add(entry);
                        }
                    }
                    TotalPages = response?.TotalPages ?? 1;
                    IsBusy = false;
                }));
            });
        }

        private void OpenIndividualEmpoyeeTimeLog(ClockTabReport data)
        {
            // ShowDialog blocks until the employee's dialog closes; the dialog receives this view
            // model and the event aggregator.
            new EmployeeIndividualTimeLogEntry(data, this, EventAggregator).ShowDialog();
        }
    }
}
