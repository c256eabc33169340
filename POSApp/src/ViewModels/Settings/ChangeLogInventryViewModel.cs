/*
 * Lists the change-log entries of one inventory product page by page, with filtering by log type.
 * The constructor wires the commands, fills the filter choices, takes the product from its
 * argument and loads page 1. Every load builds a request from the product ID, a fixed record type,
 * SelectedLogList, CurrentPage and a page size of 50, and passes it to PopulateData. PopulateData
 * sends the request; on success it appends the returned entries on the UI dispatcher, updates
 * TotalPages and CurrentPage, and writes a comma list of changed field names into each entry. Page
 * 1 and the previous-page command start a fresh list, while the next-page command appends to the
 * shown one.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using POSApp.DialogWindows.Settings;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import rather than reusing one.
    /// </summary>
    [Export(typeof(ChangeLogInventryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangeLogInventryViewModel : ViewModelBase
    {
        private int _currentPage = 1;

        #region Private fileds

        /// <summary>
        /// Holds the log types ticked in the filter. OnLogCheckBox edits it, every request passes
        /// it along, and OnClearSearch replaces it with an empty list.
        /// </summary>
        private List<ChangeLogType> SelectedLogList = new List<ChangeLogType>();

        private ObservableCollection<ChangeLogType> changeLogTypes;

        private InventoryType selectedInventoryType;

        private InventoryProducts selectedProduct;


        #endregion





        #region Public Properties

        public ObservableCollection<ChangeLogType> ChangeLogTypes
        {
            get { return changeLogTypes; }
            set
            {
                changeLogTypes = value;
                RaisePropertyChanged(() => ChangeLogTypes);
            }
        }


        public InventoryType SelectedInventoryType
        {
            get { return selectedInventoryType; }
            set
            {
                selectedInventoryType = value;
                RaisePropertyChanged(() => SelectedInventoryType);
            }
        }

        public InventoryProducts SelectedProduct
        {
            get { return selectedProduct; }
            set
            {
                selectedProduct = value;
                RaisePropertyChanged(() => SelectedProduct);
            }
        }


        public Visibility NextButtonVisibility
        {
            get { return this.GetPropertyValue<Visibility>("NextButtonVisibility"); }
            set { this.SetPropertyValue<Visibility>(value, "NextButtonVisibility"); }
        }
        public Visibility PreviousButtonVisibility
        {
            get { return this.GetPropertyValue<Visibility>("PreviousButtonVisibility"); }
            set { this.SetPropertyValue<Visibility>(value, "PreviousButtonVisibility"); }
        }


        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                // Uses TotalPages as it stands at this moment, so PopulateData sets TotalPages
                // before CurrentPage to get the right visibility. Example: with 3 pages, page 3
                // hides Next and page 1 hides Previous.
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => CurrentPage);
            }
        }
        private int _totalPages;

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged(() => TotalPages);
            }
        }

        public ObservableCollection<RecordChangelog> ChangeLogs
        {
            get { return changeLogs; }
            set
            {
                changeLogs = value;
                RaisePropertyChanged(() => ChangeLogs);
            }
        }

       

        private bool _shouldScrollToTop;
        private ObservableCollection<RecordChangelog> changeLogs;

        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(() => ShouldScrollToTop);
            }
        }



        #endregion

        #region Commands

        public ICommand CheckedChangeLogCommand { get; set; }
        public ICommand ChangeDetailsCommand { get; set; }

        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public ICommand NextPageCommand { get; set; }

        public ICommand PreviousPageCommand { get; set; }
        #endregion



        public ChangeLogInventryViewModel(object obj)
        {
            CheckedChangeLogCommand = new DelegateCommand<object>(OnLogCheckBox);
            ChangeDetailsCommand = new DelegateCommand<object>(OnChangeDetailsCommandPopUp);
            FilterCommand = new DelegateCommand<object>(OnFilter);
            ClearSearchCommand = new DelegateCommand<object>(OnClearSearch);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);

            PopulateChangeLogType();
            // A null result here, from an argument that is not InventoryProducts, makes LoadData
            // throw when it reads SelectedProduct.ID.
            SelectedProduct = obj as InventoryProducts;
            LoadData();
        }


        #region Methods

        public void PopulateChangeLogType()
        {
            // OnLogCheckBox treats the first entry, "All", as special, so it must stay first.
            // Calling this again also clears every tick shown in the filter.
            ChangeLogTypes = new ObservableCollection<ChangeLogType>()
            {
                new ChangeLogType() {Name = "All"},
                new ChangeLogType() {Name = "Refund"},
                new ChangeLogType() {Name = "Sale"},
                new ChangeLogType() {Name = "Void"},
                new ChangeLogType() {Name = "ACHPaymentFailed"},
                new ChangeLogType() {Name = "InventoryEdited"},
                new ChangeLogType() {Name = "InventoryAudit"},
                new ChangeLogType() {Name = "InventoryReceived"},
            };
        }

        public void PopulateData(RequstChangelog Requestbody)
        {
            // Only page 1 drops the shown list. Requests for later pages append to it, unless the
            // caller has already cleared it, as PreviousPageCommandHandler does.
            if (CurrentPage == 1)
            {
                ChangeLogs = null;
                ShouldScrollToTop = true;
            }
            POSDataAccess.GetRecordChangelogforInventry(Requestbody, (restResponse) =>
            {
                // An unauthorized response logs the user out and stops. Any status other than OK
                // or Unauthorized is ignored, and the list is left as it was.
                if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (restResponse.StatusCode ==HttpStatusCode.OK)
                {
                    // The response is handled through BeginInvoke on the application dispatcher,
                    // so the bound collection and properties change on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var output = JsonConvert.DeserializeObject<RecordChangelogResponseBody>(restResponse.Content);
                        // When the response has no Record, nothing is changed, including the page
                        // counters.
                        if (output.Record != null)
                        {
                            if (ChangeLogs == null)
                            {
                                ChangeLogs = new ObservableCollection<RecordChangelog>();
                            }
                            ChangeLogs.AddRange(output.Record.RecordChangelog);
                            TotalPages = output.TotalPages;
                            // Setting the page from the server's reply, after TotalPages,
                            // refreshes both button visibilities.
                            CurrentPage = output.Page;
                            GenerateChangeLogDiff();
                        }
                    }));
                }
            });
        }

        public void LoadData()
        {

            // This request's page size is also written separately in OnFilter and OnClearSearch;
            // changing it means changing all three.
            int pageSize = 50;

            var log = new RequstChangelog
            {
                recordId = SelectedProduct.ID,
                recordType = "GF_CourseFoodItemDetail",
                ChangeLogList = SelectedLogList,
                CurrentPage = CurrentPage,
                pageSize = pageSize
            };
            PopulateData(log);
        }

        private void OnChangeDetailsCommandPopUp(object obj)
        {
            var changeLogDetails = new ChangeLogInventoryChangeDetailsPopUp(obj);
            changeLogDetails.Owner = Application.Current.MainWindow;
            changeLogDetails.ShowDialog();
        }

        private void OnFilter(object obj)
        {
            int pageSize = 50;

            // Resetting to page 1 before the request makes PopulateData drop the old list and
            // scroll to the top.
            CurrentPage = 1;
            var log = new RequstChangelog
            {
                recordId = SelectedProduct.ID,
                recordType = "GF_CourseFoodItemDetail",
                ChangeLogList = SelectedLogList,
                CurrentPage = 1,
                pageSize = pageSize
            };
            PopulateData(log);
        }

        private void OnClearSearch(object obj)
        {
            SelectedLogList = new List<ChangeLogType>();
            int pageSize = 50;
            CurrentPage = 1;
            ShouldScrollToTop = true;
            var log = new RequstChangelog
            {
                recordId = SelectedProduct.ID,
                recordType = "GF_CourseFoodItemDetail",
                ChangeLogList = SelectedLogList,
                CurrentPage = CurrentPage,
                pageSize = pageSize
            };
            PopulateData(log);
            // Rebuilding the types after the request clears the ticks still shown, which now match
            // the emptied SelectedLogList.
            PopulateChangeLogType();
        }

        private void GenerateChangeLogDiff()
        {
            // Runs over every loaded entry, including those from earlier pages, so
            // already-processed entries get their summary computed again.
            foreach (var item in ChangeLogs)
            {
                if (item.ChangedRecord != null)
                {
                    if (item.Record == null)
                    {
                        item.Record = "{}";
                    }

                    JObject record = JsonConvert.DeserializeObject<JObject>(item.Record);
                    JObject changerecord = JsonConvert.DeserializeObject<JObject>(item.ChangedRecord);

                    // When the two snapshots are equal, RecordDifference is left as it was.
                    if (!JToken.DeepEquals(record, changerecord))
                    {
                        var changes = new List<string>();
                        foreach (var property in changerecord)
                        {
                            var originalProperty = record.Property(property.Key);
                            if (originalProperty == null || !JToken.DeepEquals(property.Value, originalProperty.Value))
                            {
                                // Unlike the detail view, this keeps properties whose new value is
                                // empty. Example: before {"Qty":1} and after
                                // {"Qty":2,"Cost":3,"ModifyDate":"x"} give "Qty,Cost".
                                if (property.Key.ToLower() != "modifydate")
                                {
                                    changes.Add($"{property.Key}");
                                }
                            }
                        }
                        item.RecordDifference = string.Join(",", changes);
                    }

                    else
                    {
                        Console.WriteLine("Objects are same");
                    }



                }
            }
        }

        private void OnLogCheckBox(object obj)
        {
           var data = obj as ChangeLogType;

            if (data.IsSelected)
            {
                // Ticking "All" is undone at once, so it never enters SelectedLogList; any other
                // ticked type is added by name.
                if (ChangeLogTypes.FirstOrDefault().Name != data.Name)
                    SelectedLogList.Add(new ChangeLogType { Name = data.Name });
                else
                {
                    data.IsSelected = false;
                }
            }
            else
            {
                // Unticking removes the first entry with the same name; if none matches, Remove
                // gets null and the list is unchanged.
                SelectedLogList.Remove(SelectedLogList.FirstOrDefault(s => s.Name == data.Name));
            }
        }

        /// <summary>
        /// Moves one page back. The shown list is dropped first, so the earlier page replaces it
        /// instead of being appended.
        /// </summary>
        public void PreviousPageCommandHandler()
        {
            if (CurrentPage > 1)
            {
                CurrentPage -= 1;
                // Clearing is needed here because PopulateData drops the list only for page 1;
                // otherwise, going back to page 2 or later would append that page.
                ChangeLogs = null;
                ShouldScrollToTop = true;
                LoadData();
            }
        }

        public void NextPageCommandHandler()
        {
            // Without clearing, the next page is appended, so after moving to page 2 the list
            // shows up to 100 entries from pages 1 and 2.
            if (CurrentPage < TotalPages)
            {
                CurrentPage += 1;
                LoadData();
            }
        }

        #endregion
    }
}
