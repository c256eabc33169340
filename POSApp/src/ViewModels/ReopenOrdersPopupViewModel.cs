/*
 * Fills the reopen-orders grid with the selected course's orders, fetched PageSize at a time. The
 * constructor binds the grid directly to Orders and requests the first page. The search command
 * empties Orders, resets CurrentPage to 0 and requests again. Each GetNextPage asks for
 * CurrentPage + 1, and its callback appends the returned records on the UI thread and takes the
 * page number and page count from the server's reply.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Models;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the reopen-orders window: loads the course's open orders page by page, filtered by the
    /// search text.
    /// </summary>
    [Export(typeof(ReopenOrdersPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReopenOrdersPopupViewModel : ViewModelBase
    {
        private readonly ReopenOrdersPopupView reopenOrdersPopupView;
        private readonly IEventAggregator eventAggregator;
        private const int PageSize = 50;

        public ObservableCollection<CustomerOrder> Orders { get; } = new ObservableCollection<CustomerOrder>();

        public int CurrentPage { get; set; }

        public int TotalPages { get; set; } = 1;

        public string SearchText { get; set; }

        public ICommand SearchReopenOrdersCommand { get; set; }

        public ReopenOrdersPopupViewModel(ReopenOrdersPopupView reopenOrdersPopupView, IEventAggregator eventAggregator)
        {
            this.reopenOrdersPopupView = reopenOrdersPopupView;
            this.eventAggregator = eventAggregator;
            SearchReopenOrdersCommand = new DelegateCommand<object>(x =>
            {
                // Clearing before the page reset means a new search text replaces the earlier rows
                // instead of appending to them.
                Orders.Clear();
                CurrentPage = 0;
                GetNextPage();
            });
            // The grid gets the collection itself, so rows added later by the callbacks appear
            // without re-binding.
            reopenOrdersPopupView.ReopenOrdersGrid.ItemsSource = Orders;
            GetNextPage();
        }

        public void GetNextPage()
        {
            // A null search text is sent as an empty string. The page is one-based: with
            // CurrentPage 0 the request is for page 1, and after a reply reporting page 3 the next
            // call asks for page 4.
            var args = new
            {
                courseid = ApplicationData.Instance.SelectedCourse.ID,
                searchtext = SearchText ?? string.Empty,
                itemsPerPage = PageSize,
                page = CurrentPage + 1
            };
            POSDataAccess.GetReoprnOrdersList(args, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Any other non-OK status returns with Orders and the page counters left as they
                // were.
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(x.Content);
                // Orders is bound to the grid, so the additions and counter updates are queued on
                // the UI dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response.Status == 1)
                    {
                        foreach (var order in response.Record.ToList<CustomerOrder>())
                        {
                            Orders.Add(order);
                        }
                        CurrentPage = response.Page;
                        TotalPages = response.TotalPages;
                    }
                }));
            });
        }
    }
}
