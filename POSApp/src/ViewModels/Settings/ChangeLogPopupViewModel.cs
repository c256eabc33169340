/*
 * Shows a paged history of changes for one cash payout, inventory product or course user, chosen
 * by the runtime type of the object passed to the constructor. LoadData asks
 * POSDataAccess.RecordChangelog for the current page of ten entries from the matching table. On
 * the UI dispatcher it then replaces ChangeLogs, sets TotalPages and runs GenerateChangeLogDiff,
 * which fills each entry's RecordDifference. The next and previous commands move CurrentPage
 * before reloading, so each request carries the new page. The CurrentPage and TotalPages setters
 * keep the two navigation button visibilities in step with the paging state.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace POSApp.ViewModels.Settings
{
    public class ChangeLogPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at 1 through the field, so the setter's button logic does not run until a page
        /// change or the first TotalPages assignment.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages;
        /// <summary>
        /// Both visibility fields start at the enum default, Visible, until CurrentPage or
        /// TotalPages is assigned.
        /// </summary>
        private System.Windows.Visibility previousButtonVisibility;
        private System.Windows.Visibility nextButtonVisibility;
        private InventoryProducts selectedProduct;
        private CashPayout selectedCashPayout;
        private CourseUser _SelectedUserInfo;

        public int CurrentPage
        {
            get { return _currentPage; }
            // Next hides only when the page exactly equals TotalPages, and Previous only on page
            // 1. For example, with TotalPages 3, moving to page 2 shows both buttons and moving to
            // page 3 hides Next.
            set
            {
                _currentPage = value;
                if (CurrentPage == TotalPages)
                {
                    NextButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    NextButtonVisibility = Visibility.Visible;
                }
                if (CurrentPage == 1)
                {
                    PreviousButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    PreviousButtonVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("CurrentPage");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            // A page beyond the total also hides both buttons. With CurrentPage 1 and a response
            // of 0 total pages, Next and Previous both collapse; with 3 total pages, Next shows
            // and Previous stays hidden.
            set
            {
                _totalPages = value;
                if (CurrentPage == TotalPages || CurrentPage > TotalPages)
                {
                    NextButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    NextButtonVisibility = Visibility.Visible;
                }
                if (CurrentPage == 1 || CurrentPage > TotalPages)
                {
                    PreviousButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    PreviousButtonVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("TotalPages");
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get
            {
                return previousButtonVisibility;
            }
            set
            {
                previousButtonVisibility = value; RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        public Visibility NextButtonVisibility
        {
            get
            {
                return nextButtonVisibility;
            }
            set { nextButtonVisibility = value; RaisePropertyChanged("NextButtonVisibility"); }
        }

        public InventoryProducts SelectedProduct
        {
            get
            {
                return selectedProduct;
            }
            set
            {
                selectedProduct = value;
                RaisePropertyChanged("SelectedProduct");
            }
        }

        public CashPayout SelectedCashPayout
        {
            get
            {
                return selectedCashPayout;
            }
            set
            {
                selectedCashPayout = value;
                RaisePropertyChanged("SelectedCashPayout");
            }
        }

        public CourseUser SelectedUserInfo
        {
            get { return _SelectedUserInfo; }
            set { _SelectedUserInfo = value; RaisePropertyChanged("SelectedUserInfo"); }
        }

        private ObservableCollection<RecordChangelog> changeLogs;
        public ObservableCollection<RecordChangelog> ChangeLogs
        {
            get
            {
                return changeLogs;
            }

            set
            {
                changeLogs = value;
                RaisePropertyChanged("ChangeLogs");
            }
        }

        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }

        /// <summary>
        /// Only the first matching type is used, and that selection decides which table LoadData
        /// queries. An object of any other type, or null, leaves all three selections null, so no
        /// request is made, though the paging commands are still created.
        /// </summary>
        public ChangeLogPopupViewModel(Object obj)
        {
            if (obj is CashPayout)
            {
                SelectedCashPayout = obj as CashPayout;
                LoadData();
            }
            else if (obj is InventoryProducts)
            {
                SelectedProduct = obj as InventoryProducts;
                LoadData();
            }
            else if (obj is CourseUser)
            {
                SelectedUserInfo = obj as CourseUser;
                LoadData();
            }
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
        }

        /// <summary>
        /// Compares each entry's Record and ChangedRecord JSON and stores the names of the
        /// top-level properties that differ as a comma-separated list. Only keys found in Record
        /// are checked, so a key that exists only in ChangedRecord is not listed. For example,
        /// Record {"Name":"A","Price":5,"Qty":1} against ChangedRecord {"Name":"B","Price":5} gives
        /// "Name,Qty". Entries with either side null, or with deeply equal objects, keep whatever
        /// RecordDifference they had.
        /// </summary>
        private void GenerateChangeLogDiff()
        {
            foreach (RecordChangelog log in ChangeLogs)
            {
                if (log.Record != null && log.ChangedRecord != null)
                {

                    JObject json1 = JsonConvert.DeserializeObject<JObject>(log.Record);
                    JObject json2 = JsonConvert.DeserializeObject<JObject>(log.ChangedRecord);

                    // A full deep comparison first skips the per-key loop when nothing changed; a
                    // change nested inside a property still reports only that top-level key.
                    if (!JToken.DeepEquals(json1, json2))
                    {
                        // List to store the keys of mismatched properties
                        List<string> mismatchedKeys = new List<string>();

                        // Iterate through the properties of object1
                        foreach (var property1 in json1)
                        {
                            // Get the corresponding property from object2
                            var property2 = json2.Property(property1.Key);

                            // Check if the property exists in object2 and if the values are different
                            if (property2 == null || !JToken.DeepEquals(property1.Value, property2.Value))
                            {
                                mismatchedKeys.Add(property1.Key);
                            }
                        }

                        log.RecordDifference = string.Join(",", mismatchedKeys);
                    }
                    else
                    {
                        Console.WriteLine("Objects are same");
                    }
                }
            }
        }

        private void PreviousPageCommandHandler()
        {

            // The page changes before LoadData, so the request uses the new value; the lower bound
            // is kept only by the setter hiding this button on page 1.
            CurrentPage -= 1;
            LoadData();
        }

        private void NextPageCommandHandler()
        {

            // The page changes before LoadData, so the request uses the new value; the upper bound
            // is kept only by the setters hiding this button on the last page.
            CurrentPage += 1;
            LoadData();
        }

        /// <summary>
        /// Starts one asynchronous request per call, picking the first non-null selection in the
        /// order cash payout, product, user, and returns right after starting it. The results
        /// arrive later through the callback. The table name and id tell the service whose history
        /// to return, along with the page number and a page size of 10.
        /// </summary>
        public void LoadData()
        {
            long pageSize = 10;
            if (SelectedCashPayout != null)
            {
                string tableName = "GF_CashPayouts";
                POSDataAccess.RecordChangelog(SelectedCashPayout.Id, tableName, CurrentPage, pageSize, (xx =>
                {
                    // A 401 response hands off to the shared logout handling and leaves the list
                    // untouched.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserializing and assigning run on the UI dispatcher because ChangeLogs
                        // and the paging properties are bound to the view. ChangeLogs must be
                        // replaced before GenerateChangeLogDiff, which walks that collection and
                        // writes RecordDifference into its items.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RecordChangelogResponseBody response = JsonConvert.DeserializeObject<RecordChangelogResponseBody>(xx.Content);
                            ChangeLogs = new ObservableCollection<RecordChangelog>(response.Record.RecordChangelog);
                            // Setting TotalPages here re-evaluates the button visibilities against
                            // the page just loaded.
                            TotalPages = response.TotalPages;
                            GenerateChangeLogDiff();
                        }
                        ));
                    }
                    else
                    {
                        // Any other status shows a generic message box and leaves the current
                        // page's entries in place.
                        MessageBox.Show("Something went wrong");
                    }

                }));

                return;
            }
            if (SelectedProduct != null)
            {
                string tableName = "GF_CourseFoodItemDetail";
                // Same flow as the cash payout branch, but against the product's table; statuses
                // other than 401 and 200 show nothing.
                POSDataAccess.RecordChangelog(SelectedProduct.ID, tableName, CurrentPage, pageSize, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RecordChangelogResponseBody response = JsonConvert.DeserializeObject<RecordChangelogResponseBody>(xx.Content);
                            ChangeLogs = new ObservableCollection<RecordChangelog>(response.Record.RecordChangelog);
                            TotalPages = response.TotalPages;
                            GenerateChangeLogDiff();
                        }
                        ));
                    }

                }));
                return;
            }
            if (SelectedUserInfo != null)
            {
                string tableName = "GF_AdminUsers";
                // For users only 200 is handled specially; every other status, including 401,
                // shows the generic message.
                POSDataAccess.RecordChangelog(SelectedUserInfo.ID, tableName, CurrentPage, pageSize, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RecordChangelogResponseBody response = JsonConvert.DeserializeObject<RecordChangelogResponseBody>(xx.Content);
                            ChangeLogs = new ObservableCollection<RecordChangelog>(response.Record.RecordChangelog);
                            TotalPages = response.TotalPages;
                            GenerateChangeLogDiff();
                        }
                        ));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }));
                return;
            }
        }
    }
}
