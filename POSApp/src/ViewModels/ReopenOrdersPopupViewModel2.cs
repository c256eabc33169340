/*
 * Runs a popup that lists reopenable customer orders for the selected course, loaded from the
 * server 50 at a time and filtered by date range, search text and employee. GenerateAPIParams
 * turns the filter inputs into API* values, and ExecuteDataLoad and ListLoadForRemoveAll both send
 * those values. Server replies arrive in callbacks, and UI changes are passed through the
 * application Dispatcher. Reopening an order hands it, with this popup, to the shared
 * OrderViewModel. Removing an order needs the manager-override rule or a valid PIN, then publishes
 * ArchiveOrderEvent and reloads the records. The employee filter list is fetched once, at
 * construction.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using POSApp.DialogWindows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using POSApp.Models;
using RestSharp;
using POSApp.Data.Repository;
using System.Net;
using System.Configuration;
using System.ComponentModel.Composition;
using System.Windows.Input;
using POSApp.Data.DataModels;
using Newtonsoft.Json;
using POSApp.Events;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Report;
using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared creation means each import gets a new instance, so every popup keeps its own
    /// filters, paging and user list.
    /// </summary>
    [Export(typeof(ReopenOrdersPopupViewModel2))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReopenOrdersPopupViewModel2 : DataGridViewModelBase
    {
        /// <summary>
        /// The injected popup window. ReopenOrder disables it and passes it to OrderViewModel.
        /// </summary>
        POSApp.DialogWindows.ReopenOrdersPopupView2 reOpenedOrdersPopUp;
        public ICommand OpenReceiptCommand { get; set; }
        public ICommand ReopenOrdersCommand { get; set; }
        public ICommand RemoveOrdersCommand { get; set; }

        public ICommand RemoveAllRecordCommand { get; set; }


        /// <summary>
        /// Holds the order whose receipt was opened last through OpenReceiptDetails.
        /// </summary>
        private CustomerOrder data;
        public CustomerOrder Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }
        POSApp.Data.DataModels.Settings.CourseUser selectedUser;
        public POSApp.Data.DataModels.Settings.CourseUser SelectedUser
        {
            get { return this.selectedUser; }
            set { this.selectedUser = value; RaisePropertyChanged("SelectedUser"); }
        }

        /// <summary>
        /// Null means no employee filter. GenerateAPIParams sets it from SelectedUser, so choosing
        /// the "-- All Users --" entry sends 0 rather than null.
        /// </summary>
        public int? APIEmployeeID;

        ObservableCollection<POSApp.Data.DataModels.Settings.CourseUser> allUsers;
        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseUser> AllUsers
        {
            get { return allUsers; }
            set { this.allUsers = value; RaisePropertyChanged("AllUsers"); }
        }

        /// <summary>
        /// The constructor sets this through CheckHasManageOverride. Nothing else shown here
        /// recomputes it while the popup is open.
        /// </summary>
        public bool RemoveAllVisibility
        {

            get { return GetPropertyValue<bool>("RemoveAllVisibility"); }

            set { SetPropertyValue<bool>(value, "RemoveAllVisibility"); }

        }


        /// <summary>
        /// CheckHasManageOverride runs before InitCommand, so Remove All visibility is known before
        /// the commands and the user fetch start.
        /// </summary>
        [ImportingConstructor]
        public ReopenOrdersPopupViewModel2(POSApp.DialogWindows.ReopenOrdersPopupView2 reOpenedOrdersPopUp, IEventAggregator eventAggregator)
        {
            this.reOpenedOrdersPopUp = reOpenedOrdersPopUp;
            this.EventAggregator = eventAggregator;
            CheckHasManageOverride();
            InitCommand();

        }

        /// <summary>
        /// Sets paging before any load runs, so every request asks for pages of 50. It ends by
        /// starting the asynchronous fetch of the employee filter list.
        /// </summary>
        void InitCommand()
        {
            this.isPaged = true;
            this.PageSize = 50;

            this.OpenReceiptCommand = new DelegateCommand<object>(OpenReceiptDetails);
            this.ReopenOrdersCommand = new DelegateCommand<CustomerOrder>(ReopenOrder);
            this.RemoveOrdersCommand = new DelegateCommand<CustomerOrder>(RemoveOrder);

            this.RemoveAllRecordCommand = new DelegateCommand(ListLoadForRemoveAll);

            RefreshAllUsers();
        }

        /// <summary>
        /// Takes the command parameter as a CustomerOrder. A missing ID becomes 0 through
        /// GetValueOrDefault. ShowDialog blocks until the receipt window closes.
        /// </summary>
        public void OpenReceiptDetails(object customerOrder)
        {
            this.Data = customerOrder as POSApp.Data.DataModels.CustomerOrder;
            ReceiptPopupView receiptWindow = new ReceiptPopupView(Data.ID.GetValueOrDefault(), this.EventAggregator);
            receiptWindow.ShowDialog();

        }
        /// <summary>
        /// SearchText is reset to an empty string rather than null because GenerateAPIParams calls
        /// Trim on it.
        /// </summary>
        protected override void SetDefaultParams()
        {

            SearchText = string.Empty;
            SelectedUser = null;
            FromDate = null;
            ToDate = null;
        }

        /// <summary>
        /// Dates are sent as four-digit year, two-digit month and two-digit day joined by hyphens,
        /// and the time of day is dropped. Unset dates are sent as null, which leaves that end of
        /// the range open.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : null;
            APIEndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : null;

            this.APISearchText = this.SearchText.Trim();
            this.APIEmployeeID = this.SelectedUser == null ? (int?)null : SelectedUser.ID;
        }


        /// <summary>
        /// Each successful page is appended to DataSource with AddRange, not swapped in, so rows
        /// build up across pages. CurrentPage and TotalPages come from the reply. On 401 the user
        /// is logged out. A Status other than 1 adds nothing, but the view is restored and the
        /// spinner hidden either way.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // An empty or null search is sent as an empty string, never null. page is whatever
                // pageToLoad the base class set for this load.
                var args = new
                {
                    courseid = ApplicationData.Instance.SelectedCourse.ID,
                    startdate = APIStartDate,
                    searchtext = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty,
                    enddate = APIEndDate,
                    itemsPerPage = PageSize,
                    page = pageToLoad,
                    applicationUser = APIEmployeeID
                };

                POSDataAccess.GetReoprnOrdersList(args, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is deserialised on the callback thread. Only the UI updates
                        // below are dispatched.
                        var response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(x.Content);                       

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            if (response.Status == 1)
                            {
                                // Records are boxed into an object collection because DataSource
                                // holds objects.
                                var source = new ObservableCollection<object>(response.Record.ToList<CustomerOrder>());


                                // DataSource is created on the first successful load if it does
                                // not exist yet.
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }

                                DataSource.AddRange(source);

                                this.CurrentPage = response.Page;
                                this.TotalPages = response.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                            //show all list hide circle
                        }));
                    }
                    else if (x.ResponseStatus == ResponseStatus.Aborted)
                    {
                        // An aborted request adds no rows and only restores the view on the UI
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            ShowViewComponents();

                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other status runs these UI updates directly on the callback thread,
                        // without the Dispatcher.
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }

                });
            }
            catch (Exception ex)
            {
                // Catches exceptions raised while building the arguments or starting the request,
                // for example a missing selected course.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows the spinner and disables the popup, and nothing here turns them back. The popup
        /// reference is stored on OrderViewModel before ReopenOrder is called, so that view model
        /// has it when it acts on the order.
        /// </summary>
        void ReopenOrder(CustomerOrder order)
        {
            SpinnerVisibility = Visibility.Visible;
            reOpenedOrdersPopUp.IsEnabled = false;
            ApplicationData.Instance.OrderViewModel.reopenOrdersPopupView2 = reOpenedOrdersPopUp;
            ApplicationData.Instance.OrderViewModel.ReopenOrder(order);
        }

        /// <summary>
        /// On a lock-screen terminal, permission comes from the lock-screen user's manager
        /// override. Otherwise it comes from CanOrderDelete. With permission the user only
        /// confirms. Without it a PIN dialog must validate, and a valid PIN removes the order with
        /// no further confirmation.
        /// </summary>
        void RemoveOrder(CustomerOrder order)
        {


            bool hasManagerOverity = false;

            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                hasManagerOverity = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
            }
            else
            {
                hasManagerOverity = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
            }


            if (!hasManagerOverity)
            {
                // A new PIN dialog is built on each call. Its submit handler holds the order
                // passed to this call.
                CustomerPinPopupView pinview = new CustomerPinPopupView();

                pinview.EditSubmit.IsEnabled = true;
                pinview.EditSubmit.Click += (s, ewg) =>
                {
                    // The button is disabled while the PIN check is in flight to stop double
                    // submits. Every outcome except a valid PIN turns it back on, and a valid PIN
                    // closes the dialog instead.
                    pinview.EditSubmit.IsEnabled = false;

                    // The PIN is checked against the club of the currently selected course.
                    var clubId = new Nullable<long>(ApplicationData.Instance.SelectedCourse.Club.ClubId);
                    var pin = pinview.PasswordBoxPassword.Password;
                    try
                    {
                        POSDataAccess.GetUserPin(clubId, pin, xx =>
                        {
                            var json = xx.Content;

                            var Model = JsonConvert.DeserializeObject<POSApp.Views.PinModel>(json);

                            // Removal runs only when the reply has Status 1 and the record says
                            // the PIN is valid. Removal and closing the dialog run on the UI
                            // thread.
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        RemovePulltabsorder(order);
                                        pinview.Close();

                                    }));
                                    return;
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        pinview.EditSubmit.IsEnabled = true;

                                        System.Windows.Forms.MessageBox.Show(Model.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                    }));
                                    return;
                                }
                            }

                            // This is reached only when the PIN reply did not have Status 1. On OK
                            // the body is read again as a settings response to show its message.
                            // Any other status shows a generic message. Either way the button is
                            // enabled again.
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var dataModelResponse = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                    MessageBox.Show(dataModelResponse.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Information);
                                    pinview.EditSubmit.IsEnabled = true;

                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show("Something went wrong", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Information);
                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }


                        });


                    }
                    catch (Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); pinview.EditSubmit.IsEnabled = true; }

                };

                // Owning the dialog by the main window keeps it above that window. ShowDialog
                // blocks here until the dialog closes.
                pinview.Owner = System.Windows.Application.Current.MainWindow;
                pinview.ShowDialog();
            }

            else
            {
                // Only a Yes answer removes the order. No does nothing.
                if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove order ?", "EllaRex", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                {
                    RemovePulltabsorder(order);
                }
            }

        }


        /// <summary>
        /// Sends the order ID and course ID as strings. On 401 the user is logged out. On OK with
        /// Status 1 the order is marked archived, ArchiveOrderEvent is published for subscribers,
        /// and the list reloads. OK with any other Status does nothing. Other statuses show the
        /// standard error message.
        /// </summary>
        void RemovePulltabsorder(CustomerOrder order)
        {


            POSDataAccess.RemoveOrderfrompulltabs(order.ID.Value.ToString(),order.CourseID.ToString(), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var dataModel = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);


                    if (dataModel.Status == 1)
                    {
                            // The order is marked archived and published only when an aggregator
                            // exists, but the list reloads in both cases.
                            if (this.EventAggregator != null)
                            {
                                order.IsArchived = true; // To refresh order list

                                this.EventAggregator.GetEvent<ArchiveOrderEvent>().Publish(order);
                            }
                        this.RefreshRecords();
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Applies the same permission rule as RemoveOrder, so Remove All shows only for users who
        /// could remove a single order without a PIN.
        /// </summary>
        public void CheckHasManageOverride() {

            bool hasManagerOverity = false;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                hasManagerOverity = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
            }
            else
            {
                hasManagerOverity = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
            }

            RemoveAllVisibility = hasManagerOverity;

        }

        /// <summary>
        /// Asks for confirmation first, and No returns before any request. The request carries the
        /// same filters and page as the list load, using the API* values from the last
        /// GenerateAPIParams call, so it applies to whatever the list was last filtered by.
        /// </summary>
        public void ListLoadForRemoveAll()
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove all orders ?", "EllaRex", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }
            try
            {
                SpinnerVisibility = Visibility.Visible;
                var args = new
                {
                    courseid = ApplicationData.Instance.SelectedCourse.ID,
                    startdate = APIStartDate,
                    searchtext = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty,
                    enddate = APIEndDate,
                    itemsPerPage = PageSize,
                    page = pageToLoad,
                    applicationUser = APIEmployeeID
                };

                // After an OK reply with Status 1 the list reloads. Other replies hide the
                // spinner and report an error.
                POSDataAccess.GetRemoveAllList(args, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(x.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            if (response.Status == 1)
                            {
                                // Success reloads the records through the base class. This branch
                                // does not hide the spinner itself.
                                RefreshRecords();
                            }
                            else
                            {
                                SpinnerVisibility = Visibility.Collapsed;
                                HandleUnprocessableResponseErrorMessage(true);
                            }
                            return;
                        }));
                    }
                    else
                    {
                        // A non-OK reply hides the spinner and reports the error on the callback
                        // thread, without the Dispatcher.
                        SpinnerVisibility = Visibility.Collapsed;
                        HandleUnprocessableResponseErrorMessage(true);
                    }

                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fetches the users of the selected course's club. On 401 it logs out and returns before
        /// building the list, so AllUsers stays as it was. Any other failure reports an error but
        /// still builds a list that holds only the placeholder entry.
        /// </summary>
        void RefreshAllUsers()
        {
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
            {
                CourseUsersResponse courseUsersResponse=null;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }

                // The async callback awaits the dispatched operation, so the list is rebuilt on
                // the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var courseName = POSApp.ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    // A new collection is assigned rather than cleared, so the property-changed
                    // event updates the bound controls.
                    this.AllUsers = new ObservableCollection<POSApp.Data.DataModels.Settings.CourseUser>();
                    // The placeholder entry has ID 0 and starts selected, and it is always added
                    // before the real users.
                    this.AllUsers.Add(new POSApp.Data.DataModels.Settings.CourseUser() { ID = 0, FirstName = "-- All Users --", IsSelected = true });
                    if (courseUsersResponse != null && courseUsersResponse.Record != null)
                    {
                        foreach (var user in courseUsersResponse.Record)
                        {
                            // Each user is tagged with the club name before being added to the
                            // list.
                            user.CourseName = courseName;
                            this.AllUsers.Add(user);
                        }
                    }

                }));
            });
        }
    }
}
