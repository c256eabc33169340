/*
 * Loads a voucher's ledger rows from the server one page at a time and keeps them in
 * VoucherLedgerList for the grid. The two-argument constructor stores the voucher and loads the
 * page in LedgerCurrentPage, which starts at 1. Each later call to LedgerGetNextPage loads
 * whatever page the view has written into ledgercurrentpage beforehand. Every reply clears IsBusy.
 * Unauthorized replies log out, and other failures show an error. On success, the page numbers and
 * rows are applied on the UI thread, so each page is added after the ones before it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.Reports;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// The ledger of one voucher, loaded page by page as its grid scrolls.
    /// </summary>
    [Export(typeof(VoucherLedgerViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VoucherLedgerViewModel : ViewModelBase
    {
        private readonly Voucher voucher;
        private readonly VoucherLedgerView view;
        private bool isBusy;
        private int ledgerIndex;
        /// <summary>
        /// Zero until the first reply reports the real total.
        /// </summary>
        private int? ledgerTotalPages = 0;
        private ObservableCollection<JObject> voucherLedgerList;

        /// <summary>
        /// A public field, so the view can move to the next page without raising
        /// LedgerCurrentPage's change; the value is sent as the page of the next request.
        /// </summary>
        public int? ledgercurrentpage = 1;
        /// <summary>
        /// Sent with every request as the number of rows per page.
        /// </summary>
        public int? LedgerPageSize { get; set; } = 50;
        public bool LedgerShouldScrollToTop { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public int LedgerIndex
        {
            get { return ledgerIndex; }
            set { ledgerIndex = value; RaisePropertyChanged("LedgerIndex"); }
        }

        public int? LedgerCurrentPage
        {
            get { return ledgercurrentpage; }
            set { ledgercurrentpage = value; RaisePropertyChanged("LedgerCurrentPage"); }
        }

        public int? LedgerTotalPages
        {
            get { return ledgerTotalPages; }
            set { ledgerTotalPages = value; RaisePropertyChanged("LedgerTotalPages"); }
        }

        public ObservableCollection<JObject> VoucherLedgerList
        {
            get { return voucherLedgerList; }
            set { voucherLedgerList = value; RaisePropertyChanged("VoucherLedgerList"); }
        }

        /// <summary>
        /// Loads nothing and has no voucher.
        /// </summary>
        public VoucherLedgerViewModel()
        {
        }

        public VoucherLedgerViewModel(Voucher voucher, VoucherLedgerView view)
        {
            this.voucher = voucher;
            this.view = view;
            LedgerShouldScrollToTop = true;
            PopulateRecords();
        }

        /// <summary>
        /// Loads the page in ledgercurrentpage (the view advances it before calling).
        /// </summary>
        public void LedgerGetNextPage()
        {
            PopulateRecords();
        }

        private void PopulateRecords()
        {
            // Set before the request and cleared as the first step of the reply, so IsBusy covers
            // the whole round trip.
            IsBusy = true;
            POSDataAccess.GetVoucherLedger(voucher.Id, LedgerCurrentPage, LedgerPageSize, xx =>
            {
                // Cleared before the status checks, so success, error and logout all end the busy
                // state.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Any status other than OK or Unauthorized goes to the shared error handler, and
                // the list is left as it was.
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, xx);
                    return;
                }
                var response = JsonConvert.DeserializeObject<VoucherLedgerResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The page numbers are taken from the reply even when it carries no rows.
                    LedgerCurrentPage = response.Page;
                    LedgerTotalPages = response.TotalPages;
                    if (response.Record == null)
                    {
                        return;
                    }
                    // The first reply creates the collection, which raises VoucherLedgerList's
                    // change; later replies append to it, so the grid keeps the rows it already
                    // shows.
                    if (VoucherLedgerList == null)
                    {
                        VoucherLedgerList = new ObservableCollection<JObject>(response.Record);
                    }
                    else
                    {
                        foreach (var row in response.Record)
                        {
                            VoucherLedgerList.Add(row);
                        }
                    }
                }));
            });
        }
    }
}
