/*
 * Loads and shows the ledger of one customer minimum-spend rule. The constructor stores the rule
 * and event aggregator, wires the receipt command and at once requests the ledger through
 * POSDataAccess.GetMinimumLedger. Its callback logs out on 401, and on 200 deserializes a
 * MinimumLedgerListResponse that either shows its message or refills the list and the minimum,
 * applied and remaining totals. IsBusy is raised before the request and lowered by the callback.
 * Choosing a ledger row that has an order opens that order's receipt as a modal dialog.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace POSApp.ViewModels
{
    public class MinimumLedgerViewModel : ViewModelBase
    {
        #region Proprties

        /// <summary>
        /// Used as the Owner window of the receipt dialog opened from a ledger row.
        /// </summary>
        MinimumLedgerPopupView minimumLedgerPopupView;
        /// <summary>
        /// Set by the constructor from its argument and handed on to each receipt popup.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        private CustomerMinimumSpendRule _customerMinimumSpendRule;
        public CustomerMinimumSpendRule _CustomerMinimumSpendRule
        {
            get { return _customerMinimumSpendRule; }
            set { _customerMinimumSpendRule = value; RaisePropertyChanged("_CustomerMinimumSpendRule"); }
        }

        private ObservableCollection<MinimumLedger> minimumLedgerList;
        public ObservableCollection<MinimumLedger> MinimumLedgerList
        {
            get { return minimumLedgerList; }
            set { minimumLedgerList = value; RaisePropertyChanged("MinimumLedgerList"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        private decimal minimumAmount;
        public decimal MinimumAmount
        {
            get { return minimumAmount; }
            set { minimumAmount = value; RaisePropertyChanged("MinimumAmount"); }
        }
        private decimal appliedAmount;
        public decimal AppliedAmount
        {
            get { return appliedAmount; }
            set { appliedAmount = value; RaisePropertyChanged("AppliedAmount"); }
        }

        private decimal remainingAmount;
        public decimal RemainingAmount
        {
            get { return remainingAmount; }
            set { remainingAmount = value; RaisePropertyChanged("RemainingAmount"); }
        }

        public ICommand OpenLedgerReceiptCommand { get; set; }

        #endregion

        /// <summary>
        /// The load starts here, so MinimumLedgerList stays null and the totals stay 0 until a
        /// status 1 reply with a record arrives.
        /// </summary>
        public MinimumLedgerViewModel(CustomerMinimumSpendRule customerMinimumSpendRule, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            _customerMinimumSpendRule = customerMinimumSpendRule;
            OpenLedgerReceiptCommand = new DelegateCommand<MinimumLedger>(OpenLedgerReceiptDetails);
            GetMinimumLedger(customerMinimumSpendRule);
        }

        public void GetMinimumLedger(CustomerMinimumSpendRule customerMinimumSpendRule)
        {
            try
            {
                IsBusy = true;
                POSDataAccess.GetMinimumLedger(customerMinimumSpendRule.Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess(); return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Status 0 shows the server's message, status 1 fills the view, and any
                        // other status only clears IsBusy.
                        var result = JsonConvert.DeserializeObject<MinimumLedgerListResponse>(xx.Content);
                        // IsBusy is cleared on every reply except a 401.
                        if (result.Status == 0)
                        {
                            IsBusy = false;
                            HandleResponseMessage(result.Message);
                        }
                        if (result.Status == 1)
                        {
                            // A status 1 reply without a record leaves the previous list and
                            // totals as they were.
                            if (result.Record != null)
                            {
                                // The collection is created once and then cleared and refilled in
                                // place, so the view keeps the same instance across reloads.
                                if (MinimumLedgerList == null)
                                {
                                    MinimumLedgerList = new ObservableCollection<MinimumLedger>();
                                }
                                MinimumLedgerList.Clear();
                                foreach (var item in result.Record.MinimumLedgers)
                                {
                                    MinimumLedgerList.Add(item);
                                }
                                MinimumAmount = result.Record.MinimumAmount;
                                AppliedAmount = result.Record.AppliedAmount;
                                RemainingAmount = result.Record.RemainingAmount;
                            }
                            IsBusy = false;
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        // Replies that are neither OK nor 401 are dropped without a message.
                        IsBusy = false;
                    }
                });
            }
            catch (Exception)
            {
                // If starting the request throws, the error is dropped and only the busy flag is
                // cleared.
                IsBusy = false;
            }
        }
        private void OpenLedgerReceiptDetails(MinimumLedger minimumLedger)
        {
            // OrderID is nullable: a null compares as false here, so null or 0 shows the message,
            // while an id of, say, 42 opens the receipt for order 42.
            if (minimumLedger.OrderID > 0)
            {
                ReceiptPopupView receiptPopupView = new ReceiptPopupView(minimumLedger.OrderID.GetValueOrDefault(), EventAggregator);
                receiptPopupView.Owner = minimumLedgerPopupView;
                // ShowDialog blocks until the receipt window is closed.
                receiptPopupView.ShowDialog();
            }
            else
            {
                MessageBox.Show("This Order does not associate Ledger.");
            }
        }
    }
}
