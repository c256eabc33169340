using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.QrCode;
using POSApp.Data.DataModels.Register;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows.Retail_Venue.Sales_and_Register.Retail;
using POSApp.DialogWindows.RefundDialogs;
using POSApp.Helpers;
using POSApp.Helpers.PaymentGateway.QuickCard;
using POSApp.Helpers.StaticVariables;
using POSApp.Managers;
using POSApp.Models;
using POSApp.Utilities;
using POSApp.ViewModels.Element;
using POSApp.Views.Order.PaymentView;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Xceed.Wpf.Toolkit;
using static POSApp.Utilities.CommonEnums;
using POSApp.Helpers.Tyro.Request;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Helpers.setApi;
using POSApp.FnB.Models;
using POSApp.FnB.ViewModels;
using static POSApp.MultiSiteApi.Models.CheckField;
using POSApp.Core.PaymentGateway;
using MahApps.Metro.Controls;
using POSApp.Views.CreditCard;
using POSApp.AuthorizeNet.Core.Models.AuthorizeNet;
using POSApp.Views.Order.PaymentView.QRPaymentView;
using POSApp.Views.Order.PaymentView.ExpirePaymentView;
using POSApp.Helpers.Tyro.Response;
using System.Runtime.CompilerServices;
using POSApp.Helpers.Shared;
using POSApp.eVoucher.Services;

using POSApp.Helpers.Tyro.Common;
using POSApp.Helpers.PaymentGateway.QuickChek;
using POSApp.Helpers.PaymentGateway.SecurePay;
using StaticCommonValues = POSApp.Helpers.setApi.StaticCommonValues;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Data;
using POSApp.Helpers.PaymentGateway;
using POSApp.Helpers.SpecialEntriesFolder;
using POSApp.Data.DataModels.Product;
using POSApp.DialogWindows.QrPayVan.PosEveryWhere;
using POSApp.Helpers.PaymentGateway.Smartro.Enums;
using MigraDoc.DocumentObjectModel.Visitors;
using POSApp.Helpers.PaymentGateway.Smartro;
using POSApp.Helpers.PaymentGateway.Sunmi;
using POSApp.Helpers.PaymentGateway.Sunmi.Entity.QueryEntity;
using POSApp.Helpers.PaymentGateway.Sunmi.Entity.Common;
using POSApp.Helpers.PaymentGateway.Sunmi.Entity.RequestEntity;
using POSApp.Views.Order;
using POSApp.Helpers.PaymentGateway.SecurePayPg;
using POSApp.eVoucher.Services.MultiSite.Services;
using POSApp.Helpers.setApi.DataTransferModel;
using POSApp.Helpers.PaymentGateway.QuickCard.Enums;
using POSApp.Helpers.PaymentGateway.QuickCard.Providers;
using POSApp.eVoucher.Services.MultiSite.Enum;
using POSApp.Helpers.PaymentGateway.QuickCard.Providers.Pos;
using Newtonsoft.Json.Linq;
using POSApp.Views.Order.PaymentView.QRPaymentView.QuickCardView;
using POSApp.Managers.EVoucher.Creator;
using QRCoder;
using POSApp.Core.Device.QRCodeGenerator;

using POSApp.Helpers.PaymentGateway.SecurePayPg.Windcave;
using POSApp.Helpers.MultisiteVm.Common;
using POSApp.POSLinkPgTeliosWin.Core;
using POSApp.POSLinkPgTeliosWin.ApiTeliosWin.PosLinkTelios.Entity.QueryEntity;
using POSApp.POSLinkPgTeliosWin.POSLinkPgCore;
using POSApp.POSLinkPgTeliosWin.ApiTeliosWin.PosLinkTelios.Entity;
using System.Timers;
using POSApp.Helpers.PaymentGateway.Global;
using POSApp.POSLinkPgCore.ApiGlobal.Entity.Common;
using POSApp.Helpers.PaymentGateway.PromptPay;
using POSApp.Data.DataModels.Settings.NewPermissions;
using POSApp.Helpers.Teepin;
using POSApp.DialogWindows.Retail_Venue.Sales_and_Register.GolfMeeting;
using POSApp.Helpers.PaymentGateway.Eeziepay;
using POSApp.Views.Order.PaymentView.QrPaymentTypeView;
using POSApp.WindowAllocation.WindowInstance;
using POSApp.Helpers.PaymentGateway.QuickCard.Entity.RequestEntity;
using POSApp.Helpers.PaymentGateway.Base;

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
