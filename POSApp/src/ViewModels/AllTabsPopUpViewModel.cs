/*
 * Backs a popup that lists the register's open tabs and filters them by text and by staff user. On
 * load it shows the shared order collection from ApplicationData, stamps each order with its index
 * there, and asynchronously fetches the selected course's club users. Search builds a new filtered
 * collection from the shared orders, narrows it by the chosen user's name and restamps positions.
 * Clearing the search reruns the load path.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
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

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own concrete type, so importers ask for AllTabsPopUpViewModel
    /// itself.
    /// </summary>
    [Export(typeof(AllTabsPopUpViewModel))]
    public class AllTabsPopUpViewModel : ViewModelBase
    {
        private bool IsBusy;
        private ObservableCollection<CourseUser> allUsers;
        private CourseUser selectedUser;
        private bool isSearchMode;
        /// <summary>
        /// Club of the selected course, captured on every refresh and sent with the user request.
        /// </summary>
        private long clubId;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }
        public ObservableCollection<CourseUser> AllUsers
        {
            get { return allUsers; }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }
        public CourseUser SelectedUser
        {
            get { return selectedUser; }
            set
            {
                selectedUser = value;
                RaisePropertyChanged("SelectedUser");
            }
        }
        public ObservableCollection<POSOrder> AllTabsOrderList
        {
            get { return GetPropertyValue<ObservableCollection<POSOrder>>(); }
            set { SetPropertyValue(value); }
        }

        public string SearchText
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        [ImportingConstructor]
        public AllTabsPopUpViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand<object>(OnSearchOrder);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
        }
        #region Load All Tabs
        private void ViewLoaded()
        {
            SearchText = string.Empty;
            // Assigns the live shared collection rather than a copy, so the loop below stamps
            // every order with its own register index.
            AllTabsOrderList = ApplicationData.Instance.POSOrders;
            foreach (var tabOrder in AllTabsOrderList)
            {
                if (ApplicationData.Instance.POSOrders.Contains(tabOrder))
                {
                    // PositionInRegisterTabs keeps the order's index in the full register list
                    // even when only a filtered subset is displayed.
                    tabOrder.PositionInRegisterTabs = ApplicationData.Instance.POSOrders.IndexOf(tabOrder);
                }
            }
            RefreshAllUsers();

        }

        private void RefreshAllUsers()
        {
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            DataAccess.GetCourseUsers(clubId, x =>
            {
                CourseUsersResponse data = null;
                // An unauthorized response logs out and returns before any user list is built.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    data = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    // Other failures report an error but still fall through, so the list is
                    // rebuilt holding only the placeholder entry.
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var courseName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    AllUsers = new ObservableCollection<CourseUser>();
                    // Placeholder with ID 0 and no UserName; while it is selected, the user filter
                    // in search is skipped.
                    AllUsers.Add(new CourseUser { ID = 0, FirstName = "-- All Users --", IsSelected = true });
                    if (data?.Record != null)
                    {
                        foreach (var userdetail in data.Record)
                        {
                            userdetail.CourseName = courseName;
                            AllUsers.Add(userdetail);
                        }
                    }
                }));
            });
           
        }
        #endregion
        #region Search Tab data
        void OnSearchOrder(object dataGrid)
        {
            try
            {
                isSearchMode = true;
                // Empty text matches every order. The ID match is case-sensitive, while names, tab
                // name and table number are compared in lowercase, with a null tab name or table
                // number treated as empty. For example, "ab" matches a tab named "TAB 3".
                List<POSOrder> data = ApplicationData.Instance.POSOrders.Where(x => x.VisibleID.Contains(SearchText) || x.VisibleEmployeeName.ToLower().Contains(SearchText.ToLower()) || x.VisibleCustomerName.ToLower().Contains(SearchText.ToLower()) || (x.TabName ?? "").ToLower().Contains(SearchText.ToLower()) || (x.TableNumber ?? "").ToLower().Contains(SearchText.ToLower())).ToList();
                if (selectedUser?.UserName != null)
                {
                   // Exact, case-sensitive comparison between the order's employee name and the
                   // selected user's UserName.
                   data = data.Where(w => w.VisibleEmployeeName == selectedUser?.UserName).ToList();
                }

                if (data != null)
                {
                    AllTabsOrderList = new ObservableCollection<POSOrder>(data);
                }
                foreach (var tabOrder in AllTabsOrderList)
                {
                    // Indexes come from the shared list, so an order at index 4 there keeps 4 even
                    // when it is the first search hit.
                    if (ApplicationData.Instance.POSOrders.Contains(tabOrder))
                    {
                        tabOrder.PositionInRegisterTabs = ApplicationData.Instance.POSOrders.IndexOf(tabOrder);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while filtering is shown in a message box rather than propagated.
                MessageBox.Show(ex.Message);
            }
        }
        void OnClearSearch()
        {
            isSearchMode = false;
            // Reloading restores the full list with empty search text and also refetches and
            // rebuilds the user list.
            ViewLoaded();
        }
        #endregion
    }
}
