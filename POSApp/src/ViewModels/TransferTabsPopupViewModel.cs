/*
 * Backs a popup that moves one employee's open order tabs to another employee. The constructor
 * stores the view and the source employee, builds the transfer command and starts loading the
 * employee list. If the grid is empty, it also requests the first page of that employee's orders
 * through the paged grid base class. Both requests answer through callbacks that push UI changes
 * onto the dispatcher. A confirmed transfer calls the server, removes the source employee's local
 * POS orders, reloads the grid and closes the window.
 */
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using ResponseStatus = RestSharp.ResponseStatus;

namespace POSApp.ViewModels
{
    [Export(typeof(TransferTabsPopupViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class TransferTabsPopupViewModel : Report.DataGridViewModelBase
    {

        CustomerOrder data;
        CourseUser selectedUser;
        CourseUser toAdminCourseuser;
        /// <summary>
        /// The employee filter sent with the order query, copied from SelectedUser in
        /// GenerateAPIParams; it is null when no employee was given.
        /// </summary>
        public int? APIEmployeeID;
        ObservableCollection<CourseUser> allUsers;
        ObservableCollection<CourseUser> courseUserList;
        ObservableCollection<object> selectedTabs;
        ObservableCollection<CourseUser> tempcourseUserList;
        public string employeeName { get; set; }
        private ICommand transferTabsCommand;
        private POSApp.DialogWindows.TransferTabsPopupView transferTabsPopupView;


        public bool IsBusy
        {
            get { return this.GetPropertyValue<bool>(); }
            set { this.SetPropertyValue<bool>(value); }
        }


        /// <summary>
        /// Set to a DelegateCommand that runs TransferTabs, in InitCommand.
        /// </summary>
        public ICommand TransferTabsCommand
        {
            get
            {
                return transferTabsCommand;
            }
            set
            {
                transferTabsCommand = value;
            }
        }

        public CustomerOrder Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// The employee whose tabs are listed and transferred away; its ID is the from_admin_id of
        /// the transfer.
        /// </summary>
        public CourseUser SelectedUser
        {
            get
            {
                return selectedUser;
            }
            set
            {
                selectedUser = value;
                RaisePropertyChanged("SelectedUser");
            }
        }

        /// <summary>
        /// The employee chosen to receive the tabs; TransferTabs refuses to run while this is null.
        /// </summary>
        public CourseUser ToAdminCourseuser
        {
            get
            {
                return toAdminCourseuser;
            }
            set
            {
                toAdminCourseuser = value;
                RaisePropertyChanged("ToAdminCourseuser");
            }
        }

        public ObservableCollection<CourseUser> AllUsers
        {
            get
            {
                return allUsers;
            }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }

        public string BusyContent { get; private set; }

        public ObservableCollection<CourseUser> CourseUserList
        {
            get
            {
                return courseUserList;
            }
            set
            {
                courseUserList = value;
                RaisePropertyChanged("CourseUserList");
            }
        }

        public ObservableCollection<object> SelectedTabs
        {
            get
            {
                return selectedTabs;
            }
            set
            {
                selectedTabs = value;
                RaisePropertyChanged("SelectedTabs");
            }
        }

        /// <summary>
        /// LoadEmployees assigns it the same collection instance as CourseUserList, so removing the
        /// source employee from one removes it from both.
        /// </summary>
        public ObservableCollection<CourseUser> TempCourseUserList
        {
            get
            {
                return tempcourseUserList;
            }
            set
            {
                tempcourseUserList = value;
                RaisePropertyChanged("TempCourseUserList");
            }
        }

        private List<long?> orderIds { get; set; }

        /// <summary>
        /// SelectedUser is set before GenerateAPIParams runs, because that method reads it for the
        /// employee filter. With a null selectedEmployee, the order query is sent with a null
        /// employee_id.
        /// </summary>
        [ImportingConstructor]
        public TransferTabsPopupViewModel(POSApp.DialogWindows.TransferTabsPopupView transferTabsPopupView1, CourseUser selectedEmployee)
        {
            transferTabsPopupView = transferTabsPopupView1;
            if (selectedEmployee != null)
            {
                SelectedUser = selectedEmployee;
                employeeName = SelectedUser.FullName;
            }

            InitCommand();

            // Orders load only when the grid holds nothing yet, so an already populated DataSource
            // is not appended to again.
            if (DataSource == null || DataSource.Count() == 0)
            {
                GenerateAPIParams();
                ExecuteDataLoad();
            }
        }

        private void InitCommand()
        {
            // Marks the grid as paged for the base class, so loads use PageSize and pageToLoad.
            isPaged = true;
            TransferTabsCommand = new DelegateCommand(TransferTabs);
            LoadEmployees();
        }


        /// <summary>
        /// Resets the filters to no search text and an open date range.
        /// </summary>
        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;

            FromDate = null;
            ToDate = null;
        }

        /// <summary>
        /// Dates are sent as "yyyy-MM-dd" or null when unset. Trim requires SearchText to be
        /// non-null, which SetDefaultParams ensures by setting it to an empty string.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            #region APIParams

            APIStartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : null;
            APIEndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : null;
            APISearchText = SearchText.Trim();
            APIEmployeeID = SelectedUser?.ID;
            #endregion
        }

        /// <summary>
        /// Requests page pageToLoad of PageSize rows and appends the results to DataSource rather
        /// than replacing them, so pages accumulate; callers that want a fresh list must clear
        /// DataSource first, as TransferTabs does.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                POSDataAccess.GetReoprnOrdersList(new { course_id = ApplicationData.Instance.SelectedCourse.ID, from_date = APIStartDate, keyword = (!string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty), to_date = APIEndDate, row = PageSize, page = pageToLoad, employee_id = APIEmployeeID },
                (x) =>
                {
                    // A 401 logs the user out. A 200 is parsed and applied on the UI thread. An
                    // aborted request and any other failure just reveal the view and hide the
                    // spinner.
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(x.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only status 1 adds rows and updates paging; for other statuses the
                            // existing rows stay and the view is still shown.
                            if (response.Status == 1)
                            {
                                ObservableCollection<object> list1 = new ObservableCollection<Object>(response.Record.ToList());
                                if (this.DataSource == null)
                                    this.DataSource = new ObservableCollection<object>();
                                DataSource.AddRange(list1);

                                this.CurrentPage = response.Page;
                                this.TotalPages = response.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (x.ResponseStatus == ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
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
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fetches the users of the current club and keeps them as transfer targets.
        /// </summary>
        public void LoadEmployees()
        {

            var courseid = ApplicationData.Instance.SelectedCourse.ID;

            DataAccess.GetCourseUsers(DataAccess.GetClub().ClubId, async (x) =>
            {
                CourseUsersResponse courseUserResponse = null;
                // Any status other than OK leaves the response null, which shows an error alert
                // and stops.
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    courseUserResponse = null;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUserResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }

                if (courseUserResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    }));
                    return;
                }

                // Status 0 is a server-side failure, and its message is shown to the user.
                if (courseUserResponse.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Error: " + courseUserResponse.Message);
                    }));

                    return;
                }

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var clubName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    CourseUserList = new ObservableCollection<CourseUser>(courseUserResponse.Record);
                    // Removes the source employee so it cannot be picked as the target.
                    CourseUser cu = CourseUserList.FirstOrDefault(a => a.ID == selectedUser.ID);
                    TempCourseUserList = CourseUserList;
                    CourseUserList.Remove(cu);
                    // Every record is given the club name as its CourseName after the lists are
                    // built.
                    foreach (var cuser in courseUserResponse.Record)
                    {
                        cuser.CourseName = clubName;
                    }
                }));
            });
        }

        /// <summary>
        /// Checks run in order: orders exist, a target is chosen, and the user confirms. Any failed
        /// check returns without calling the server.
        /// </summary>
        private void TransferTabs()
        {
            if (DataSource == null || DataSource.Count() == 0)
            {
                MessageBox.Show("No orders found! 🥱", "No Records!", MessageBoxButton.OK, MessageBoxImage.Question);
                return;
            }
            if (ToAdminCourseuser == null)
            {
                AlertManager.ShowAlert("Please select other employee for transfer", "EllaRex", 2000);
                return;
            }
            // No is the default button, so a stray Enter cancels the transfer.
            if (MessageBox.Show("Transfer tabs to " + ToAdminCourseuser.FullName + " ?", "Confirm transfer", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                return;

            POSDataAccess.TransferTabsToOtherUser(new { course_id = ApplicationData.Instance.SelectedCourse.ID, from_admin_id = selectedUser.ID, to_admin_id = ToAdminCourseuser.ID },
            (x) =>
            {
                BusyContent = "";
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        Response response = JsonConvert.DeserializeObject<Response>(x.Content);
                        if (response.Status == 0)
                        {
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }
                        else
                        {
                            //delete pos order and seat details
                            var posOrderToDelete = new ObservableCollection<POSOrder>(ApplicationData.Instance.AllPOSOrders).Where(x1 => x1.OrderCourseUsers.First().AdminUserId == this.selectedUser.ID).ToList();
                            posOrderToDelete.ForEach(y =>
                            {
                                ApplicationData.Instance.DeletePOSOrderWithSeats(y);

                            });
                            POSViewModel posvm = new POSViewModel();
                            posvm.RefreshSelectedOrder3();
                            // Cleared first because ExecuteDataLoad appends, and the old rows
                            // would otherwise stay alongside the reloaded ones.
                            DataSource.Clear();
                            ExecuteDataLoad();

                            // The window is closed only when a view instance was supplied to the
                            // constructor.
                            if (transferTabsPopupView != null)
                            {
                                this.transferTabsPopupView.CloseWindow();
                            }

                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }
                    }));

                }

            });
        }

    }
}
