/*
 * Holds the event charge tender's state in the split payment window: the pending amount, the
 * amounts charged kept as SplitPaymentByCash rows, and events for listeners after an add and to
 * start a payment.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Payment;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Event charge tender of the split payment window: amounts charged to an event's account.
    /// </summary>
    [Export(typeof(EventChargeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventChargeViewModel : PaymentBaseViewModel
    {
        public event EventHandler AfterAdd = null;
        public event EventHandler InitiatePayment = null;

        public decimal? TotalPendingAmount { get; set; }

        /// <summary>
        /// Starts empty, and replacing it raises a change notification so the view rebinds to the
        /// new list.
        /// </summary>
        private ObservableCollection<SplitPaymentByCash> amounts = new ObservableCollection<SplitPaymentByCash>();
        public ObservableCollection<SplitPaymentByCash> Amounts
        {
            get { return amounts; }
            set { amounts = value; RaisePropertyChanged("Amounts"); }
        }
    }
}
