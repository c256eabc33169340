/*
 * Drives a membership summary report: when the view loads, a period is picked, a search is typed
 * or a filter is run, it turns that choice into a from/to date pair and asks POSDataAccess for
 * membership totals for the selected club. PopulateRecords always runs SetStartEndDates first.
 * That fills the fromDate and toDate strings it sends, which the Excel export later reuses as its
 * date range. In this class the four Is...ViewSelected flags are read only by OnOpenHistory, to
 * tell the history popup which period to show. The period commands set ViewOption instead. Each
 * successful response replaces MembershipIdDetails, and the export and history popup read from it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF under its own type; RegionManager and ServiceLocator are property imports,
    /// so they are filled after the constructor has run and cannot be used inside it.
    /// </summary>
    [Export(typeof(MembershipIdSummaryViewModel))]
    public class MembershipIdSummaryViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ExportMembershipSummaryCommand { get; set; }

        /// <summary>
        /// Set true at the start of every PopulateRecords call and back to false inside the
        /// response callback, only on a 200 OK response.
        /// </summary>
        bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }


        bool isDayViewSelected;
        public bool IsDayViewSelected
        {
            get
            {
                return isDayViewSelected;
            }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged(nameof(IsDayViewSelected));
            }
        }

        bool isWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get
            {
                return isWeekViewSelected;
            }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged(nameof(IsWeekViewSelected));
            }
        }

        bool isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get
            {
                return isMonthViewSelected;
            }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged(nameof(IsMonthViewSelected));
            }
        }

        bool isYearViewSelected;
        public bool IsYearViewSelected
        {
            get
            {
                return isYearViewSelected;
            }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged(nameof(IsYearViewSelected));
            }
        }

        string searchText;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// For ViewOptions.None the request range is read from StartDate and EndDate as they stand,
        /// so a filter reuses whatever the last preset or the user left in them.
        /// </summary>
        DateTime _startDate;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }

        DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        MembershipSummary selectedMemberView;
        public MembershipSummary SelectedMemberView
        {
            get
            {
                return selectedMemberView;
            }
            set
            {
                selectedMemberView = value;
                RaisePropertyChanged(nameof(SelectedMemberView));
            }
        }

        /// <summary>
        /// Setting it reloads at once. The item's Content text is compared exactly, so "Today",
        /// "Weekely", "Monthly" and "Yearly" map to the four presets, and any other text falls to
        /// ViewOptions.None, which keeps the current StartDate/EndDate. Neither the item nor its
        /// Content may be null, since ToString is called on Content.
        /// </summary>
        ComboBoxItem selectedViewType;
        public ComboBoxItem SelectedViewType
        {
            get
            {
                return selectedViewType;
            }
            set
            {
                selectedViewType = value;
                if (SelectedViewType.Content.ToString() == "Today")
                {
                    PopulateRecords(ViewOptions.DayView);
                }
                else if (SelectedViewType.Content.ToString() == "Weekely")
                {
                    PopulateRecords(ViewOptions.WeekView);
                }
                else if (SelectedViewType.Content.ToString() == "Monthly")
                {
                    PopulateRecords(ViewOptions.MonthView);
                }
                else if (SelectedViewType.Content.ToString() == "Yearly")
                {
                    PopulateRecords(ViewOptions.YearView);
                }
                else
                {
                    PopulateRecords(ViewOptions.None);
                }
                RaisePropertyChanged(nameof(SelectedViewType));
            }
        }

        /// <summary>
        /// Replaced with a new collection on each OK response rather than changed in place, so
        /// bindings get one change notification per load; it is null until the first OK response.
        /// </summary>
        ObservableCollection<MembershipSummary> _membershipIdDetails;
        public ObservableCollection<MembershipSummary> MembershipIdDetails
        {
            get { return _membershipIdDetails; }
            set
            {
                _membershipIdDetails = value;
                RaisePropertyChanged(nameof(MembershipIdDetails));
            }
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand FilterCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand OpenHistoryCommand { get; set; }
        /// <summary>
        /// Set only by the four period commands; they pass the value straight to PopulateRecords,
        /// which does not read this property.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// Marks the week period before the commands exist; no data is fetched here, the first
        /// fetch happens when ViewLoadedCommand runs.
        /// </summary>
        public MembershipIdSummaryViewModel()
        {
            IsWeekViewSelected = true;
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            FilterCommand = new DelegateCommand(OnFilter);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            OpenHistoryCommand = new DelegateCommand<object>(OnOpenHistory);
            ExportMembershipSummaryCommand = new DelegateCommand(ExportMembershipSummary);
        }

        /// <summary>
        /// The command parameter is the clicked row; anything that is not a MembershipSummary, or
        /// has an empty Name, is ignored. The period text for the popup follows the flags in the
        /// order day, week, month, and is "Year" when none of those three is set.
        /// </summary>
        private void OnOpenHistory(object obj)
        {
           var selectedView = obj as MembershipSummary;
            if(selectedView != null && !string.IsNullOrEmpty(selectedView.Name))
            {
                var selectedOption = "";
                if (IsDayViewSelected)
                {
                    selectedOption = "Day";
                }
                else if (IsWeekViewSelected)
                {
                    selectedOption = "Week";
                }
                else if (IsMonthViewSelected)
                {
                    selectedOption = "Month";
                }
                else
                {
                    selectedOption = "Year";
                }
                MembershipHistoryPopup membershipHistoryPopup = new MembershipHistoryPopup(selectedView, selectedOption);
                membershipHistoryPopup.ShowDialog();
            }

        }

        /// <summary>
        /// Exports the MembershipId, Name, Quantity and Amount of each loaded row; the range
        /// written with them is the fromDate/toDate of the latest PopulateRecords call.
        /// </summary>
        private void ExportMembershipSummary()
        {
            var excelData = from x in MembershipIdDetails
                            select new
                            {
                                MembershipId = x.MembershipId,
                                Name = x.Name,
                                Quantity = x.Quantity,
                                Amount = x.Amount,
                            };
            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(excelData.ToList()), "Membership History", "MembershipHistory", "MembershipHistory", this.fromDate, this.toDate);
        }

        /// <summary>
        /// Returns to the first-load state: empty search, week flag set, and a seven-day fetch.
        /// SearchText is cleared before PopulateRecords because the request reads it.
        /// </summary>
        private void OnClearSearch()
        {
            IsWeekViewSelected = true;
            SearchText = string.Empty;
            PopulateRecords(ViewOptions.WeekView);
        }

        private void OnFilter()
        {
            // Assigning the property to itself raises PropertyChanged for SearchText without
            // changing its value.
            SearchText = SearchText;
            // None keeps the user's StartDate and EndDate instead of computing a preset range.
            PopulateRecords(ViewOptions.None);

        }

        /// <summary>
        /// Runs each time the view loads, so any earlier search text is dropped and the last seven
        /// days are fetched again.
        /// </summary>
        private void OnViewLoaded()
        {
            IsWeekViewSelected = true;
            SearchText = "";
            PopulateRecords(ViewOptions.WeekView);
        }

        /// <summary>
        /// The period commands leave the Is...ViewSelected flags unchanged, so the period given to
        /// the history popup does not follow these buttons.
        /// </summary>
        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            PopulateRecords(ViewOption);
        }

        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            PopulateRecords(ViewOption);

        }

        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            PopulateRecords(ViewOption);
        }

        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            PopulateRecords(ViewOption);
        }
        /// <summary>
        /// Request range as yyyy-MM-dd text, written only by SetStartEndDates and shared by the
        /// request and the Excel export.
        /// </summary>
        string fromDate;
        string toDate;
        /// <summary>
        /// Sends an anonymous request with ClubId, From, To and SearchTerm; the lambda handles the
        /// response when POSDataAccess delivers it.
        /// </summary>
        private void PopulateRecords(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);


            POSDataAccess.GetMembershipData(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                From = fromDate,
                To = toDate,
                SearchTerm = SearchText
            }, (xx) =>
            {
                // 401 goes to the logout path, 200 loads the rows, and any other status goes to
                // HandleUnprocessableResponseErrorMessage.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    LogoutonUnAuthorizedAccess();
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Expects the JSON body to carry Record.MembershipSummary, whose items are
                    // copied into a new ObservableCollection.
                    var response = JsonConvert.DeserializeObject<MembershipResponseBody>(xx.Content);
                    this.MembershipIdDetails = new ObservableCollection<MembershipSummary>(response.Record.MembershipSummary);
                    IsBusy = false;
                }
                else
                    HandleUnprocessableResponseErrorMessage(true);
            });
        }

        /// <summary>
        /// Each range counts today as its last day and includes both ends: week goes back 6 days (7
        /// days), month 30 (31 days), year 364 (365 days). If today is the 10th of a month, week
        /// sends From the 4th and To the 10th.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {

            switch (viewType)
            {
                case ViewOptions.DayView:
                    // StartDate and EndDate keep the current time of day, but only the date
                    // reaches the server through the yyyy-MM-dd strings.
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;

                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;

                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;

                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                // No new range is computed: the existing StartDate and EndDate are formatted, and
                // the properties are not reassigned, so they raise no change.
                case ViewOptions.None:
                    {
                        this.toDate = this.EndDate.ToString("yyyy-MM-dd");
                        this.fromDate = this.StartDate.ToString("yyyy-MM-dd");
                    }
                    break;
                // Any other enum value falls back to today only.
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }
    }
}
