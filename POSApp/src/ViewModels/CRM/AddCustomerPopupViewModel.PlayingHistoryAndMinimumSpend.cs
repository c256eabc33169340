/*
 * Drives the playing-history tab of the customer popup and loads the lookup data for minimum spend
 * rules. Playing history is fetched page by page through POSDataAccess. Each response is merged on
 * the UI dispatcher into one bound list, de-duplicated by member ID, and given front and back slot
 * start times. The field playinghistorycurrentpage is the page cursor shared by Populate, Filter,
 * ExcelExportAll and GetNextPagePlayingHistory; page 1 starts a fresh list, while later pages
 * append. Export fetches with page 0 and writes the merged rows to Excel. Departments and
 * frequencies load from the server, and department loading then triggers the minimum spend and
 * discount rule loads.
 */
using Microsoft.Practices.Prism;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using POSApp.Views.CRM;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Null means no upper bound. When set, it is sent as yyyy-MM-dd text, and
        /// PlayingHistoryFilter refuses any start date later than it.
        /// </summary>
        public Nullable<System.DateTime> PlayingHistoryEndDate
        {
            get { return playingHistoryEndDate; }
            set { playingHistoryEndDate = value; RaisePropertyChanged("PlayingHistoryEndDate"); }
        }

        /// <summary>
        /// Bound list that grows across pages. It is set to null on every page-1 fetch and rebuilt
        /// inside the response callback. After each merge it holds at most one member per ID.
        /// </summary>
        public ObservableCollection<TeeBookingGroupMember> PlayingHistoryTeeBookingGroupMemberList
        {
            get
            {
                return playingHistoryTeeBookingGroupMemberList;
            }
            set
            {
                playingHistoryTeeBookingGroupMemberList = value;
                RaisePropertyChanged("PlayingHistoryTeeBookingGroupMemberList");
            }
        }

        /// <summary>
        /// Set to true on every page-1 fetch so the view can jump back to the top. Nothing in this
        /// part sets it back to false.
        /// </summary>
        public bool PlayingHistoryShouldScrollToTop
        {
            get { return playingHistoryShouldScrollToTop; }
            set { playingHistoryShouldScrollToTop = value; RaisePropertyChanged("PlayingHistoryShouldScrollToTop"); }
        }

        public ICommand PlayingHistoryClearSearchCommand { get; set; }
        public ICommand PlayingHistoryFilterCommand { get; set; }
        public ICommand PlayingHistoryExcelExportAllCommand { get; set; }

        /// <summary>
        /// Loads the dashboard profile for the current customer. A customer ID of zero or below
        /// sends no request.
        /// </summary>
        public void PlayingHistoryLoadDashboardProfile()
        {
            try
            {
                if (CustomerId <= 0) return;

                POSDataAccess.GetCustomerProfileDashboardData(CustomerId, x =>
                {
                    // An Unauthorized reply logs the user out and skips all further handling of
                    // the response.
                    if (x.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); return; }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // The JSON Status token is read first. Only Status 1 deserializes the full
                        // body and replaces PlayingHistoryDashboardProfile; any other status keeps
                        // the previous profile.
                        var status = long.Parse(JObject.Parse(x.Content).SelectToken("Status").Value<JValue>().ToString());
                        if (status == 1)
                        {
                            var resp = JsonConvert.DeserializeObject<CustomersProfileDashboardResponse>(x.Content);
                            PlayingHistoryDashboardProfile = resp.Record;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
          
        /// <summary>
        /// Requests one page of playing history, chosen by playinghistorycurrentpage, for the
        /// selected club and customer, using the current search term and date range. The reply is
        /// merged into PlayingHistoryTeeBookingGroupMemberList on the dispatcher. Paging properties
        /// are updated from the server, and IsBusy is cleared.
        /// </summary>
        private void PlayingHistoryPopulate()
        {
            try
            {
                if (CustomerId > 0)
                {
                    IsBusy = true;

                    // Only a page-1 fetch starts over: the old list is dropped and the view is
                    // asked to scroll up. Later pages keep the list so that new rows are appended.
                    if (playinghistorycurrentpage == 1)
                    {
                        PlayingHistoryShouldScrollToTop = true;
                        PlayingHistoryTeeBookingGroupMemberList = null;
                    }

                    // A null date is sent as null, meaning no bound. Otherwise only the date part
                    // is sent, for example 2024-03-05.
                    string startdateplayinghistory = PlayingHistoryStartDate == null ? null : Convert.ToDateTime(PlayingHistoryStartDate).ToString("yyyy-MM-dd");
                    string enddateplayinghistory = PlayingHistoryEndDate == null ? null : Convert.ToDateTime(PlayingHistoryEndDate).ToString("yyyy-MM-dd");

                    // Copies the private cursor into the bound property, so the request below and
                    // the view both use the same page number.
                    PlayingHistoryCurrentPage = playinghistorycurrentpage;

                    IsBusy = true;
                    POSDataAccess.GetPlayingHistoryDetails(ApplicationData.Instance.SelectedCourse.Club.ClubId, PlayingHistorySearchTerm, CustomerId, PlayingHistoryCurrentPage, playinghistorypagesize, startdateplayinghistory, enddateplayinghistory, xx =>
                    {
                        if (xx.StatusCode != HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsBusy = false; }));
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // The merge runs through the dispatcher because the list and IsBusy
                            // are bound to the UI. If the status is not OK, this block never runs
                            // and IsBusy is cleared above instead.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var responseBody = JsonConvert.DeserializeObject<CustomerPlayingHistoryResponseBody>(xx.Content);

                                if (responseBody != null)
                                {
                                    // The list is null here after a page-1 reset, so it is
                                    // recreated before the new rows are added.
                                    if (PlayingHistoryTeeBookingGroupMemberList == null)
                                    {
                                        PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>();
                                    }
                                    PlayingHistoryTeeBookingGroupMemberList.AddRange(responseBody.Record.TeeBookingGroupMembers.ToList());

                                    // Keeps the first member seen for each ID, in order of first
                                    // appearance. For example, existing [A(5), B(7)] plus a page
                                    // [C(7), D(9)] gives [A, B, C, D] and then [A, B, D].
                                    // helperObservableCollection is the same list object, not a
                                    // copy.
                                    ObservableCollection<TeeBookingGroupMember> helperObservableCollection = PlayingHistoryTeeBookingGroupMemberList;
                                    var distinctTeeBooking = (from p in PlayingHistoryTeeBookingGroupMemberList select p.ID).Distinct();

                                    var uniqueTeeBookingMembers = new ObservableCollection<TeeBookingGroupMember>();

                                    // distinctTeeBooking is evaluated lazily. This loop must
                                    // finish reading the list before the Clear below runs; if the
                                    // order were reversed, the query would see an empty list and
                                    // nothing would be kept.
                                    foreach (var id in distinctTeeBooking)
                                    {
                                        uniqueTeeBookingMembers.Add((from c in helperObservableCollection where c.ID == id select c).FirstOrDefault());
                                    }

                                    PlayingHistoryTeeBookingGroupMemberList.Clear();
                                    PlayingHistoryTeeBookingGroupMemberList.AddRange(uniqueTeeBookingMembers);

                                    foreach (var item in PlayingHistoryTeeBookingGroupMemberList)
                                    {
                                        // For each booking, the first slot with HoleGroup exactly
                                        // "front" supplies the front start time, and the first
                                        // with "back" supplies the back start time. Bookings with
                                        // no slot list, or with no matching group, keep their
                                        // existing values.
                                        if (item.TeeBooking != null && item.TeeBooking.TeeBookingSlots != null)
                                        {
                                            if (item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").Any())
                                            {
                                                item.TeeBooking.TeeBookingFrontSlotsDate = item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").FirstOrDefault().StartTime;

                                            }
                                            if (item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").Any())
                                            {
                                                item.TeeBooking.TeeBookingBackSlotsDate = item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").FirstOrDefault().StartTime;
                                            }

                                        }
                                    }
                                }

                                // Search mode set by PlayingHistoryFilter lasts only until the
                                // first page of filtered results has been merged.
                                if (playingHistoryIsSearchMode)
                                {
                                    playingHistoryIsSearchMode = false;
                                }

                                if (responseBody != null)
                                {
                                    // The server's page and total page count overwrite the local
                                    // values only when the body deserialized to a non-null object.
                                    PlayingHistoryCurrentPage = responseBody.Page;
                                    PlayingHistoryTotalPages = responseBody.TotalPages;
                                }

                                IsBusy = false;
                            }));
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Starts a new filtered search from page 1 with the current term and dates. The list is
        /// replaced with an empty one before the date check, so a rejected range leaves the grid
        /// empty and sends no request.
        /// </summary>
        private void PlayingHistoryFilter()
        {
            playingHistoryIsSearchMode = true;

            PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>();

            // playingHistoryIsSearchMode was set to true just above, so this branch always resets
            // the cursor to page 1 and the total to 0.
            if (playingHistoryIsSearchMode)
            {
                playinghistorycurrentpage = 1;
                PlayingHistoryTotalPages = 0;
            }

            Nullable<System.DateTime> StartDate = PlayingHistoryStartDate;
            Nullable<System.DateTime> EndDate = PlayingHistoryEndDate;
            // The check runs only when both dates are set. Equal dates pass, and a single
            // open-ended date is never rejected.
            if (StartDate.HasValue && EndDate.HasValue && StartDate.Value > EndDate.Value)
            {
                MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            PlayingHistoryPopulate();
        }
        /// <summary>
        /// Resets the search term, both dates and the paging values, then fetches again.
        /// PlayingHistoryPopulate reads the private field playinghistorycurrentpage to decide
        /// whether this is a page-1 fetch.
        /// </summary>
        private void PlayingHistoryClearSearch()
        {
            PlayingHistorySearchTerm = string.Empty;
            PlayingHistoryTotalPages = 0;
            PlayingHistoryCurrentPage = 1;
            PlayingHistoryStartDate = null;
            PlayingHistoryEndDate = null;
            PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>();
            PlayingHistoryPopulate();
        }
        /// <summary>
        /// Prepares an export by setting both the bound page and the private cursor to 0 and
        /// starting an empty list, then calls PlayingHistoryExport.
        /// </summary>
        private void PlayingHistoryExcelExportAll()
        {
            PlayingHistoryTotalPages = 0;
            PlayingHistoryCurrentPage = 0;
            playinghistorycurrentpage = 0;
            PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>();
            PlayingHistoryExport();
        }

        /// <summary>
        /// Sends the same request as PlayingHistoryPopulate, but with page 0, then runs the same
        /// merge, de-duplication and slot-time steps. When the body is not null, it hands the
        /// merged list to PlayingHistoryPopulateCustomerOrders to be written to Excel.
        /// </summary>
        private void PlayingHistoryExport()
        {
            try
            {
                if (CustomerId > 0)
                {
                    IsBusy = true;

                    // Coming from ExcelExportAll, the cursor is 0, so this branch is skipped and
                    // the empty list created there is kept.
                    if (playinghistorycurrentpage == 1)
                    {
                        PlayingHistoryShouldScrollToTop = true;
                        PlayingHistoryTeeBookingGroupMemberList = null;
                    }

                    string startdateplayinghistory = PlayingHistoryStartDate == null ? null : Convert.ToDateTime(PlayingHistoryStartDate).ToString("yyyy-MM-dd");
                    string enddateplayinghistory = PlayingHistoryEndDate == null ? null : Convert.ToDateTime(PlayingHistoryEndDate).ToString("yyyy-MM-dd");

                    // Page 0 is always sent from here, whatever the cursor holds.
                    PlayingHistoryCurrentPage = 0;

                    IsBusy = true;
                    POSDataAccess.GetPlayingHistoryDetails(ApplicationData.Instance.SelectedCourse.Club.ClubId, PlayingHistorySearchTerm, CustomerId, PlayingHistoryCurrentPage, playinghistorypagesize, startdateplayinghistory, enddateplayinghistory, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var responseBody = JsonConvert.DeserializeObject<CustomerPlayingHistoryResponseBody>(xx.Content);

                                if (responseBody != null)
                                {
                                    if (PlayingHistoryTeeBookingGroupMemberList == null)
                                    {
                                        PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>();
                                    }
                                    PlayingHistoryTeeBookingGroupMemberList.AddRange(responseBody.Record.TeeBookingGroupMembers.ToList());

                                    ObservableCollection<TeeBookingGroupMember> helperObservableCollection = PlayingHistoryTeeBookingGroupMemberList;
                                    var distinctTeeBooking = (from p in PlayingHistoryTeeBookingGroupMemberList select p.ID).Distinct();

                                    var uniqueTeeBookingMembers = new ObservableCollection<TeeBookingGroupMember>();

                                    foreach (var id in distinctTeeBooking)
                                    {
                                        uniqueTeeBookingMembers.Add((from c in helperObservableCollection where c.ID == id select c).FirstOrDefault());
                                    }

                                    PlayingHistoryTeeBookingGroupMemberList.Clear();
                                    PlayingHistoryTeeBookingGroupMemberList.AddRange(uniqueTeeBookingMembers);

                                    foreach (var item in PlayingHistoryTeeBookingGroupMemberList)
                                    {
                                        if (item.TeeBooking != null && item.TeeBooking.TeeBookingSlots != null)
                                        {
                                            if (item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").Any())
                                            {
                                                item.TeeBooking.TeeBookingFrontSlotsDate = item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").FirstOrDefault().StartTime;

                                            }
                                            if (item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").Any())
                                            {
                                                item.TeeBooking.TeeBookingBackSlotsDate = item.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").FirstOrDefault().StartTime;
                                            }

                                        }
                                    }

                                    // When both fromDatePlayingHistory and toDatePlayingHistory
                                    // are null, the request object carries empty date strings;
                                    // otherwise it carries those two values. In both cases it
                                    // includes the selected course ID and the customer ID.
                                    if (fromDatePlayingHistory == null && toDatePlayingHistory == null)
                                    {

                                        var requestBody2 = new
                                        {
                                            CourseId = ApplicationData.Instance.SelectedCourse.ID,
                                            FromDate = "",
                                            ToDate = "",
                                            CustomerId = CustomerId

                                        };
                                        PlayingHistoryPopulateCustomerOrders(requestBody2);

                                    }
                                    else
                                    {

                                        var requestBody2 = new
                                        {
                                            CourseId = ApplicationData.Instance.SelectedCourse.ID,
                                            FromDate = fromDatePlayingHistory,
                                            ToDate = toDatePlayingHistory,
                                            CustomerId = CustomerId

                                        };
                                        PlayingHistoryPopulateCustomerOrders(requestBody2);

                                    }




                                }
                                IsBusy = false;

                            }));
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Flattens each member into one export row and writes the rows to an Excel sheet titled
        /// Playing History. The start and end dates are passed as text, using each date's default
        /// ToString form. When the list is null, nothing is written.
        /// </summary>
        private void PlayingHistoryPopulateCustomerOrders(object requestBody)
        {
            IsBusy = true;

            if (PlayingHistoryTeeBookingGroupMemberList != null)
            {
                var playinghistoryTeeBookingGroupMemberList = PlayingHistoryTeeBookingGroupMemberList
                                                            .Select(x => new
                                                            {
                                                                TeeBookingId = x.TeeBookingId,
                                                                TeeDate = !string.IsNullOrEmpty(x.TeeBooking.TeeDate.ToString()) ? Convert.ToDateTime(x.TeeBooking.TeeDate).ToString("dd MMM yyyy") : "",
                                                                Holes = x.TeeBooking.Holes,
                                                                FrontSlotsDate = !string.IsNullOrEmpty(x.TeeBooking.TeeBookingFrontSlotsDate) ? x.TeeBooking.TeeBookingFrontSlotsDate : null,
                                                                BackSlotsDate = !string.IsNullOrEmpty(x.TeeBooking.TeeBookingBackSlotsDate) ? x.TeeBooking.TeeBookingBackSlotsDate : null,
                                                                TeeBookingTitle = x.PricingPlanTitle != null ? x.PricingPlanTitle : null,
                                                                Price = x.Price,
                                                                UnitPrice = x.UnitPrice,
                                                                CheckInStatus = x.CheckInStatus,
                                                                PaymentStatus = x.PaymentStatus
                                                            }).ToList();

                ExcelUtility.WriteDataTableToExcel(
                                                   ListToDatatableConvertUtility.ConvertToDataTable(playinghistoryTeeBookingGroupMemberList),
                                                   "Playing History", "PlayingHistory", "PlayingHistory", PlayingHistoryStartDate.ToString(), PlayingHistoryEndDate.ToString(), false);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Moves the cursor forward one page and fetches. Because the page is no longer 1, the
        /// results are appended to the current list instead of replacing it.
        /// </summary>
        public void GetNextPagePlayingHistory()
        {
            playinghistorycurrentpage = playinghistorycurrentpage + 1;
            PlayingHistoryPopulate();
        }

        #region Mandatory Locking
        public ICommand LoadMinimumSpendRuleCommand { get; set; }
        public ICommand EditMinimumSpendRuleCommand { get; set; }

        public ICommand SaveMinimumSpendRuleCommand { get; set; }

        public ICommand CancelMinimumSpendRuleCommand { get; set; }

        public ICommand DeleteMinimumSpendRuleCommand { get; set; }

        public ICommand CheckedDepartmentsCommand { get; set; }
        public ICommand AddMinimumSpendRuleCommand { get; set; }

        public ICommand ShowMinimumsCommand { get; set; }
        #endregion

        public ObservableCollection<CustomerMinimumSpendRule> MinimumSpendRulesList
        {
            get { return _MinimumSpendRulesList; }
            set { _MinimumSpendRulesList = value; RaisePropertyChanged("MinimumSpendRulesList"); }
        }

        public ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> DepartmentsList
        {
            get { return departmentsList; }
            set { departmentsList = value; RaisePropertyChanged("DepartmentsList"); }
        }

        /// <summary>
        /// Unlike the properties backed by fields, this value and FrequencyList are stored through
        /// GetPropertyValue and SetPropertyValue, keyed by the property name.
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { SetPropertyValue<bool>(value, "IsReadOnlyModeRow"); }
        }
        /// <summary>
        /// Holds copies of the departments in which the server Id is placed in DepartmentId, while
        /// DepartmentsList keeps the server objects themselves.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> Departments
        {
            get { return departments; }
            set { departments = value; RaisePropertyChanged("Departments"); }
        }

        public ObservableCollection<FrequencyStatus> FrequencyList
        {
            get { return GetPropertyValue<ObservableCollection<FrequencyStatus>>("FrequencyList"); }
            set { SetPropertyValue<ObservableCollection<FrequencyStatus>>(value, "FrequencyList"); }
        }

        public POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule SelectedMinimumSpendRule
        {
            get { return _SelectedMinimumSpendRule; }
            set { _SelectedMinimumSpendRule = value; RaisePropertyChanged("SelectedMinimumSpendRule"); }
        }

        /// <summary>
        /// Fetches the club's departments and builds both department lists. Only after that does it
        /// load the minimum spend rules and discount rules. A non-OK reply or a null Record leaves
        /// both lists and the rules untouched.
        /// </summary>
        public void LoadDepartments()
        {
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseBody = JsonConvert.DeserializeObject<Data.DataModels.Settings.DepartmentResponseBody>(xx.Content);
                    if (responseBody.Record != null)
                    {

                        DepartmentsList = new ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment>();
                        // Each list starts with a placeholder entry with Id 0, so item 0 is the
                        // "no department chosen" choice and real departments follow in server
                        // order.
                        DepartmentsList.Add(new POSApp.Data.DataModels.EventManager.ManageDepartment { Id = 0, Name = "-- Select Department --" });
                        DepartmentsList.AddRange(responseBody.Record.Departments);

                        Departments = new ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment>();
                        Departments.Add(new POSApp.Data.DataModels.EventManager.ManageDepartment { Id = 0, Name = "-- Select Department --" });
                        // Each server department is copied into a new object: its Id goes into
                        // DepartmentId and its Name is kept. The new object's own Id is left at
                        // its default.
                        Departments.AddRange(responseBody.Record.Departments.Select(w => { return new POSApp.Data.DataModels.EventManager.ManageDepartment() { DepartmentId = w.Id, Name = w.Name }; }));
                        // These loads run inside the callback so that they start only after both
                        // department lists have been filled.
                        LoadMinimumSpendRule();
                        LoadDiscountRule();
                    }
                }
            });
        }

        /// <summary>
        /// Fetches the frequency options. Only a reply with Status 1 replaces DefaultFrequencyList
        /// and the bound FrequencyList.
        /// </summary>
        public void LoadFrequency()
        {

            POSDataAccess.GetFrequency(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responsebody = JsonConvert.DeserializeObject<GetFrequencyResponse>(xx.Content);
                    if (responsebody.Status == 1)
                    {
                        DefaultFrequencyList = responsebody.Record.ToList();
                        // The ObservableCollection is built from a copy of the list's elements.
                        // Adding or removing items in FrequencyList therefore does not change
                        // which items DefaultFrequencyList holds.
                        FrequencyList = new ObservableCollection<FrequencyStatus>(DefaultFrequencyList);
                    }
                }
            });
        }
    }
}
