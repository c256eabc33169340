using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Payment;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Card tender of the split payment window for clubs that take cards through FirstPay and a
    /// Clover Connect terminal; the CC events are raised for the terminal path.
    /// </summary>
    [Export(typeof(FirstPayCloverConnectViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FirstPayCloverConnectViewModel : PaymentBaseViewModel
    {
        public event EventHandler BeforeAdd = null;
        public event EventHandler AfterAdd = null;
        public event EventHandler CancelAdd = null;
        public event EventHandler BeforeAddCC = null;
        public event EventHandler AfterAddCC = null;
        public event EventHandler CancelAddCC = null;
        public event Action<OrderPaymentResponseBody, decimal?> AddTipandSignAfterPayment;

        public decimal? TotalPendingAmount { get; set; }

        private ObservableCollection<PaymentByFirstPay> firstPayResponseCollection = new ObservableCollection<PaymentByFirstPay>();
        public ObservableCollection<PaymentByFirstPay> FirstPayResponseCollection
        {
            get { return firstPayResponseCollection; }
            set { firstPayResponseCollection = value; RaisePropertyChanged("FirstPayResponseCollection"); }
        }
    }
}
