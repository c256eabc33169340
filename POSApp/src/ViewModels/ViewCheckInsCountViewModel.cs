/*
 * Backs a popup that lists the check-ins of one tee group booking, one page at a time. The
 * constructor stores the popup and booking id, builds the commands and at once requests the first
 * page. The response callback fills the shared check-in list on the UI dispatcher and copies the
 * totals and paging values from the server's reply. GetNextPage raises CurrentPage and sends the
 * request again, so each new page is appended to the rows already shown. A 401 reply logs the user
 * out, and any other non-200 status leaves the view unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.PopUpViews;
using RestSharp;

namespace POSApp.ViewModels
{
    [Export(typeof(ViewCheckInsCountViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewCheckInsCountViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept so the close command can close the popup that owns this view model.
        /// </summary>
        private ViewCheckInsCountPopup ViewCheckInsCountPopupView;

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CloseCheckInsCountViewCommand { get; set; }
        private long _TotalPages;
        public long TotalPages
        {
            get { return _TotalPages; }
            set { _TotalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        
        /// <summary>
        /// One-based page number sent with each request; after every successful reply it is
        /// overwritten with the page the server returns.
        /// </summary>
        public long CurrentPage
        {
            get { return _CurrentPage; }
            set { _CurrentPage = value; RaisePropertyChanged("CurrentPage"); }
        }

        
        /// <summary>
        /// Number of rows asked for per request.
        /// </summary>
        public long PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; RaisePropertyChanged("PageSize"); }
        }
        /// <summary>
        /// Field initialisers run before the constructor body, so the first request always asks for
        /// page 1 with 15 rows.
        /// </summary>
        private long _CurrentPage = 1;
        private long _PageSize = 15;

        public long teeGroupBookingID;

        private Nullable<long> _CheckInCount;
        public Nullable<long> CheckInCount
        {
            get { return _CheckInCount; }
            set
            {
                _CheckInCount = value;
                RaisePropertyChanged("CheckInCount");
            }
        }

        private Nullable<decimal> _TotalCheckInAmount;
        public Nullable<decimal> TotalCheckInAmount
        {
            get { return _TotalCheckInAmount; }
            set
            {
                _TotalCheckInAmount = value;
                RaisePropertyChanged("TotalCheckInAmount");
            }
        }

        private ObservableCollection<GroupBookingCheckIn> _GroupBookingCheckInList;
        public ObservableCollection<GroupBookingCheckIn> GroupBookingCheckInList
        {
            get
            {
                return _GroupBookingCheckInList;
            }
            set
            {
                // A null assignment is ignored, so once the list exists it is kept and only grows.
                if (value != null)
                {
                    _GroupBookingCheckInList = value;
                    RaisePropertyChanged("GroupBookingCheckInList");
                }
            }
        }
        #region Constructor
        public ViewCheckInsCountViewModel(ViewCheckInsCountPopup viewCheckInsCountPopup, long teeGroupBookingId) 
        {
            ViewCheckInsCountPopupView = viewCheckInsCountPopup;
            teeGroupBookingID = teeGroupBookingId;
            InitCommand();
            // The request starts during construction and its results arrive later through the
            // callback.
            ViewCheckInCounts();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            CloseCheckInsCountViewCommand = new DelegateCommand(OnCloseCheckInsCountView);
        }
        #endregion

        private void ViewLoaded()
        {
        }

        private void OnCloseCheckInsCountView()
        {
            ViewCheckInsCountPopupView.Close();
        }

        private void ViewCheckInCounts()
        {
            // The anonymous object carries the booking id, the current page and the page size for
            // the request.
            POSDataAccess.GetGroupBookingCheckinList(new { teeGroupBookingId = teeGroupBookingID,page = CurrentPage, pageSize = PageSize }, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read only after a 200 status; its Status field then decides
                    // between showing rows and showing the server's message.
                    GroupBookingCheckInResponse responseBody = JsonConvert.DeserializeObject<GroupBookingCheckInResponse>(response.Content);
                    if (responseBody.Status == 1)
                    {
                        // Updates go through the dispatcher because the callback may run off the
                        // UI thread, and the bound collection and properties should change on the
                        // UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (GroupBookingCheckInList == null)
                            {
                                GroupBookingCheckInList = new ObservableCollection<GroupBookingCheckIn>();
                            }
                            // Rows are appended, not replaced: with 15 rows per page, loading page
                            // 2 takes the list from 15 to 30 rows.
                            GroupBookingCheckInList.AddRange(responseBody.Record.GroupBookingCheckInList);
                            // Recomputes TotalAmount for every row held, including rows from
                            // earlier pages, e.g. Total 100 and Tax 8 give 108.
                            foreach (var chktypes in GroupBookingCheckInList)
                            {
                                chktypes.TotalAmount = chktypes.Total + chktypes.Tax;
                            }
                            // The count and amount come straight from the reply; they are not
                            // summed from the rows loaded so far.
                            CheckInCount = responseBody.Record.totalCheckinCount;
                            TotalCheckInAmount = responseBody.Record.totalCheckinAmount;
                            TotalPages = responseBody.TotalPages;
                            CurrentPage = responseBody.Page;
                        }));
                        
                    }
                    else
                    {
                        MessageBox.Show(responseBody.Message);
                    }
                }
            });
        }

        public void GetNextPage()
        {
            // Example: page 1 becomes 2 and the next request appends that page's rows to the list.
            CurrentPage += 1;
            ViewCheckInCounts();
        }
    }
}
