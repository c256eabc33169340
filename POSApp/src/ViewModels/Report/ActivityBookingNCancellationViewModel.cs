/*
 * Loads a paged report of activity bookings and cancellations for the selected course, and exports
 * the same filter to Excel. InitCommand switches paging on, SetDefaultParams fills today's dates
 * and the "All" type, and GenerateAPIParams turns the dates into the strings sent with each
 * request. ExecuteDataLoad sends course, dates, type, PageSize and pageToLoad, then appends each
 * successful page to DataSource on the UI dispatcher instead of replacing it. OnExcelExport sends
 * the same course, dates and type without paging fields, gathers the records into ActivityBookings
 * and writes them through ExcelUtility.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Services;
using Telerik.Windows.Controls;
using Newtonsoft.Json;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each report view keeps its own
    /// filters, collections and paging state.
    /// </summary>
    [Export(typeof(ActivityBookingNCancellationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActivityBookingNCancellationViewModel : DataGridViewModelBase
    {

        /// <summary>
        /// Backing field for IsBusy; in this class it is only set, to false, after an export has
        /// been written.
        /// </summary>
        private bool _IsBusy;

        public ICommand ExcelExportCommand { set; get; }

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }

            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private string selectedType;
        public string SelectedType
        {
            get { return selectedType; }
            set { selectedType = value; RaisePropertyChanged("SelectedType"); }
        }

        private ObservableCollection<string> typeFilters;
        public ObservableCollection<string> TypeFilters
        {
            get { return typeFilters; }
            set { typeFilters = value; RaisePropertyChanged("TypeFilters"); }
        }
        public int page = 1;
        private ObservableCollection<TeeBooking> activityBookings;
        public ObservableCollection<TeeBooking> ActivityBookings
        {
            get { return activityBookings; }
            set { activityBookings = value; RaisePropertyChanged("ActivityBookings"); }
        }

        [ImportingConstructor]
        public ActivityBookingNCancellationViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // Paging is switched on here, and ExecuteDataLoad sends PageSize and pageToLoad with
            // every request.
            isPaged = true;
            SetTypeFilters();
            // Created once here because OnExcelExport calls Clear on it before each export and
            // would throw on a null collection.
            ActivityBookings = new ObservableCollection<TeeBooking>();
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
        }
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            // "All" is also the first entry of TypeFilters, so the default selection is one of the
            // listed options; the value is sent as SelectedType in both requests.
            SelectedType = "All";
        }
        protected override void GenerateAPIParams()
        {
            // The null-conditional keeps APIStartDate null when no start date is chosen; otherwise
            // the date becomes a four-digit year, month and day joined by hyphens.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
        }

        private void SetTypeFilters()
        {
            TypeFilters = new ObservableCollection<string>();
            TypeFilters.Add("All");
            TypeFilters.Add("Cancelled");
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                // The spinner is shown before the request starts, and each branch of the callback
                // below collapses it again.
                SpinnerVisibility = Visibility.Visible;
                var dataParams = new
                {
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    StartDate = APIStartDate,
                    EndDate = APIEndDate,
                    PageSize = PageSize,
                    Page = pageToLoad,
                    SelectedType = SelectedType,
                };
                // The request handle is stored so the load can be tracked; the callback receives
                // the raw response and picks one of three branches by status code.
                CurrentDataLoadRequestHandle = POSDataAccess.GetActivities(dataParams, xx =>
                {
                    // An unauthorized response logs the user out and stops without touching
                    // DataSource.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var res = xx.Content;
                        var result = JsonConvert.DeserializeObject<ActivityResponse>(res);

                        Application.Current.Dispatcher.BeginInvoke(new Action(
                                       () =>
                                       {
                                           // DataSource is only changed when the body reports
                                           // Status 1; any other status still reveals the view and
                                           // hides the spinner.
                                           if (result.Status == 1)
                                           {

                                               ObservableCollection<object> data = new ObservableCollection<object>(result.Record.ToList());
                                               if (DataSource == null)
                                               {
                                                   DataSource = new ObservableCollection<object>();
                                               }
                                               // Pages are appended, not replaced: with a PageSize
                                               // of 20, loading page 1 and then page 2 leaves up to
                                               // 40 rows, and CurrentPage and TotalPages then come
                                               // from the latest response.
                                               DataSource.AddRange(data);
                                               CurrentPage = result.Page;
                                               TotalPages = result.TotalPages;
                                           }

                                           ShowViewComponents();
                                           SpinnerVisibility = Visibility.Collapsed;
                                       }));
                    }
                    else
                    {
                        // An aborted request updates the view through the dispatcher, while other
                        // failures set the same properties directly in the callback.
                        if (xx.ResponseStatus == ResponseStatus.Aborted)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(
                                           () =>
                                           {
                                               ShowViewComponents();
                                               SpinnerVisibility = Visibility.Collapsed;
                                           }));
                        }
                        else
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }

                    }

                });
            }
            catch (Exception ex)
            {
                // Exceptions raised while building or starting the request, such as a null
                // SelectedCourse, are shown in a message box titled from the AppDisplayName
                // setting.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        public void OnExcelExport()
        {
            SpinnerVisibility = Visibility.Visible;
                // Earlier export rows are cleared so the file holds only the records from this
                // response.
                ActivityBookings.Clear();
                // Unlike the paged load, no PageSize or Page is sent, so one response carries
                // every matching record for the export.
                var dataParams = new
                {
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    StartDate = APIStartDate,
                    EndDate = APIEndDate,
                    SelectedType = SelectedType,
                };
                POSDataAccess.GetActivitiesExport(dataParams, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(
                                       () =>
                                       {
                                           var res = xx.Content;
                                           var result = JsonConvert.DeserializeObject<ActivityResponse>(res);
                                           // A null body or a null Record adds nothing, and the
                                           // export below still runs on whatever ActivityBookings
                                           // holds.
                                           if (result?.Record != null)
                                               ActivityBookings.AddRange(result.Record);

                                           if (ActivityBookings != null)
                                           {
                                               // Each booking is flattened to one row whose column
                                               // names come from the anonymous type's properties;
                                               // ResType and ResName come from the first slot only
                                               // and are null when there are no slots, and both
                                               // timestamps are converted to local time and shown
                                               // as day, short month, year and 12-hour time, with
                                               // CancelledAt left null for bookings not cancelled.
                                               ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable((ActivityBookings.Select(s => new
                                               {
                                                   BookingId= s.Id,
                                                   DisplayName= s.TeeBookingGroupMemberName,
                                                   ResType= s.TeeBookingSlots.FirstOrDefault()?.ReservationResourceType,
                                                   ResName= s.TeeBookingSlots.FirstOrDefault()?.ReservationResource,
                                                   CreatedAt= s.CreatedAt.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                                   TeeTime= s.TeeTime,
                                                   CancelledAt=  s.CancelledAt == null? null : s.CancelledAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                                   CancelledBy=s.Cancelled_By,
                                                   Note=s.Notes
                                               })).ToList())
                                               , "Activity Booking and Cancel", "ActivityBookingNCancelReport", "ActivityBookingNCancelReport", APIStartDate, APIEndDate);

                                           IsBusy = false;
                                           }
                                       }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized ends in this generic message.
                        MessageBox.Show("Something went wrong");
                    }

                });

            
                SpinnerVisibility = Visibility.Collapsed;
        }

    }

    /// <summary>
    /// Body type for both the paged and the export response; Record holds the bookings, and the
    /// Status, Page and TotalPages values read above come from the base type.
    /// </summary>
    public class ActivityResponse : BaseResponseBodyWithPagingSupport
    {
        public ObservableCollection<TeeBooking> Record { get; set; }
    }
}
