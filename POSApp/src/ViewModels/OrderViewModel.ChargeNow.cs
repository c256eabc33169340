using System;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Events;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel
    {
        /// <summary>
        /// The account type of the membership invoice a cash charge-now payment settles; sent
        /// with the order together with InvoiceId and MemberShipAmount.
        /// </summary>
        public int AccountType { get; set; }

        /// <summary>
        /// Pays a cash-account membership invoice through the register: a new order holding the
        /// membership payment is marked ISCashChargeNowPayment, so the payment screens attach the
        /// invoice and the customer's ledger is refreshed once the order is placed.
        /// </summary>
        public async void CashChargeNowPayment(POSApp.ViewModels.CRM.AddCustomerPopupViewModel addCustomerPopupViewModel,
            MembershipPaymentEvent membershipPayment, string MemberShipId, string MemberShipAmount, int? InvoiceId, int AccountType, IEventAggregator eventAggregator)
        {
            try
            {
                EventAggregator = eventAggregator;
                this.InvoiceId = InvoiceId;
                this.MemberShipID = MemberShipId;
                this.MemberShipAmount = MemberShipAmount;
                this.AccountType = AccountType;
                var customerData = (membershipPayment.Customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = membershipPayment.Customer.ID,
                    Email = membershipPayment.Customer.Email,
                    FirstName = membershipPayment.Customer.FirstName,
                    LastName = membershipPayment.Customer.LastName,
                    MobileNo = membershipPayment.Customer.MobileNo,
                    GolferId = 0,
                    Gender = membershipPayment.Customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                var payment = new MembershipPayment();
                payment.MembershipId = MemberShipId;
                payment.PaymentAmount = Convert.ToDecimal(MemberShipAmount);
                payment.Total = Convert.ToDecimal(MemberShipAmount);
                posOrder.MembershipIds.Add(payment);
                posOrder.ISCashChargeNowPayment = true;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }
    }
}
