using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Xceed.Wpf.Toolkit;
using RestSharp;
using Newtonsoft.Json;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;

using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json.Linq;
using QRCoder;

using System.Timers;

namespace POSApp.ViewModels.Payment
{
    /// <summary>
    /// Shared payment state for order screens: gateway view models, the selected method and the
    /// current order lines.
    /// </summary>
    public class PaymentBaseViewModel : ViewModelBase
    {
        public CreditCardPaymentViewModel _creditCardPaymentViewModel { get; set; }

        public QrPaymentViewModel _qrPaymentViewModel { get; set; }
        /// <summary>
        /// Holds a "PaymentMethodName+UniqueId" key that StartOver matches against the configured
        /// peripherals.
        /// </summary>
        public string _tyroPaymentReference { get; set; }
        public long? _currentSelectedPaymentMethodId { get; set; }
        /// <summary>
        /// The order lines shown for payment. This may differ from the session's OrdersList.
        /// </summary>
        public ObservableCollection<global::POSApp.Models.OrderDetails> myOrders { get; set; }

        public IPaymentProcessingView _paymentProcessingView { get; set; }
        public SalesandPaymentView _salesandPaymentview { get; set; }


        public bool GeneratedBartransacionIssue { get; set; }
        public bool IsOutStandingBalanceSelected { get; set; }

        public bool IsLoyaltyPaymentSelected { get; set; }

        public Voucher _CustomerVoucher { get; set; }

        #region CreditCard

        private bool _isRechargeSuccessful;
        /// <summary>
        /// A null value is not allowed. The setter casts to bool, which throws
        /// InvalidOperationException on null, so the getter never returns null.
        /// </summary>
        public bool? IsRechargeSuccessful
        {
            get { return _isRechargeSuccessful; }
            set
            {
                _isRechargeSuccessful = (bool)value;
                RaisePropertyChanged("IsRechargeSuccessful");

            }
        }


        private long _SeatId;

        /// <summary>
        /// Raises a change notification on every set, even when the value is the same.
        /// </summary>
        public long SeatId
        {
            get { return _SeatId; }
            set
            {
                _SeatId = value;
                RaisePropertyChanged("SeatId");
            }
        }

        #endregion





    }
}
