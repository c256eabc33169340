/*
 * Builds the item sales list of the selected course's club 50 rows at a time, matching the search
 * text against item names. FilterCommand clears the list and counters and sets ShouldScrollToTop
 * before fetching page one. GetNextPage requests the page after CurrentPage. Replies with status 1
 * and items append to Items on the UI thread and set the counters from the reply's record.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Item sales of the club, loaded page by page as the grid scrolls, filtered by item name.
    /// </summary>
    [Export(typeof(ItemReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ItemReportViewModel : ViewModelBase
    {
        private const int PageSize = 50;

        public ObservableCollection<ItemReportRow> Items { get; } = new ObservableCollection<ItemReportRow>();

        public string SearchText { get; set; }

        public int CurrentPage { get; set; }

        public int TotalPages { get; set; } = 1;

        /// <summary>
        /// Only ever set to true in this class.
        /// </summary>
        public bool ShouldScrollToTop { get; set; }

        public ICommand FilterCommand { get; set; }

        public ItemReportViewModel()
        {
            FilterCommand = new DelegateCommand(Filter);
        }

        /// <summary>
        /// A new filter starts again from the first page, at the top of the grid.
        /// </summary>
        private void Filter()
        {
            Items.Clear();
            // Resetting to 0 makes the following request ask for page 1, and TotalPages goes back
            // to its starting value of 1.
            CurrentPage = 0;
            TotalPages = 1;
            ShouldScrollToTop = true;
            GetNextPage();
        }

        public void GetNextPage()
        {
            // SearchText is sent as it is, null included. With CurrentPage 2 the request is for
            // page 3.
            var body = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                name = SearchText,
                itemsPerPage = PageSize,
                page = CurrentPage + 1
            };
            POSDataAccess.GetItemReportData(body, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, x);
                    return;
                }
                var response = JsonConvert.DeserializeObject<ItemReportDataResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response?.Status == 1 && response.Record?.Items != null)
                    {
                        foreach (var item in response.Record.Items)
                        {
                            Items.Add(item);
                        }
                        // Both counters come from Record, not from the top-level response; a reply
                        // failing the check leaves them unchanged.
                        CurrentPage = response.Record.Page;
                        TotalPages = response.Record.TotalPages;
                    }
                }));
            });
        }
    }
}
