/*
 * Loads an item's sales rows from the server one page per call and appends them to Items, which
 * the popup's list shows. The constructor stores the item, view type and both date ranges, then
 * asks for the first page at once; each later page needs another GetNextPage call. Each request
 * asks for CurrentPage + 1. CurrentPage and TotalPages change only when a successful reply is
 * applied on the UI thread, so the page requested depends on the previous reply having arrived. A
 * refused or failed reply leaves every property as it was.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// The sales of one report item within the report's dates (and the compared dates, when the
    /// report has them), loaded page by page.
    /// </summary>
    [Export(typeof(ProductItemPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProductItemPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent as itemsPerPage on every request.
        /// </summary>
        private const int PageSize = 50;

        public LinearizedProdct SelectedItem { get; set; }

        public ViewOptions ViewType { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? StartDate2 { get; set; }

        public DateTime? EndDate2 { get; set; }

        public ObservableCollection<ItemReportRow> Items { get; } = new ObservableCollection<ItemReportRow>();

        /// <summary>
        /// Zero until the first page is applied, so the first request asks for page 1; after that
        /// it holds the page number the server reported.
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Starts at 1 and takes the server's total once a page is applied.
        /// </summary>
        public int TotalPages { get; set; } = 1;

        public bool ShouldScrollToTop { get; set; }

        public ProductItemPopupViewModel(LinearizedProdct selectedItem, ViewOptions viewType, DateTime? startDate, DateTime? endDate, DateTime? startDate2, DateTime? endDate2)
        {
            SelectedItem = selectedItem;
            ViewType = viewType;
            StartDate = startDate;
            EndDate = endDate;
            StartDate2 = startDate2;
            EndDate2 = endDate2;
            GetNextPage();
        }

        public void GetNextPage()
        {
            // Dates go out as yyyy-MM-dd, and a missing date or item becomes a null field; for
            // example, with CurrentPage at 2 this asks for page 3, of up to 50 rows.
            var body = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                type = SelectedItem?.Type,
                name = SelectedItem?.Name,
                startDate = StartDate?.ToString("yyyy-MM-dd"),
                endDate = EndDate?.ToString("yyyy-MM-dd"),
                startDate2 = StartDate2?.ToString("yyyy-MM-dd"),
                endDate2 = EndDate2?.ToString("yyyy-MM-dd"),
                itemsPerPage = PageSize,
                page = CurrentPage + 1
            };
            POSDataAccess.GetItemReportData(body, x =>
            {
                // Unauthorized logs the user out and stops; any other non-OK status is dropped
                // without moving the page.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                // Parsed on the callback's thread; only the changes to Items and the page numbers
                // go through the UI dispatcher, because Items is bound to the view.
                var response = JsonConvert.DeserializeObject<ItemReportDataResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only a reply with Status 1 and a non-null item list is applied; anything
                    // else, including a null reply, changes nothing.
                    if (response?.Status == 1 && response.Record?.Items != null)
                    {
                        foreach (var item in response.Record.Items)
                        {
                            Items.Add(item);
                        }
                        CurrentPage = response.Record.Page;
                        TotalPages = response.Record.TotalPages;
                    }
                }));
            });
        }
    }
}
