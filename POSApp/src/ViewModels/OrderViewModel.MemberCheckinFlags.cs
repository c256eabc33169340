/*
 * Fetches a customer's order-related details from the REST service, copies them onto the customer
 * and, when given, the order, and can then show a flag alert dialog. The request carries the
 * customer ID, the selected course ID as the club, and the ID of the view model's own POSOrder
 * rather than the order argument. A Status 0 reply raises an alert with its message. A Status 1
 * reply with a record updates discounts, wallets, vouchers, membership ID and pricing schedule.
 * Errors while parsing or applying the reply are shown in a message box and end the call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Payment;
using RestSharp;
using POSOrder = POSApp.Data.DataModels.POSOrder;


namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// checkflags asks for the flag alert popup; without it only data is copied. The order may
        /// be null, in which case its service charge setting is left alone.
        /// </summary>
        private async Task UpdateMemberCheckedInAndViewedFlags(Customer customer, POSOrder? order, bool checkflags = false)
        {
            int selectedcourse = ApplicationData.Instance.SelectedCourse.ID;
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetAssociatedCustomersToOrder, Method.GET);
            request.AddParameter("customerID", customer.CustomerId);
            request.AddParameter("clubID", selectedcourse);
            // The order ID comes from this.POSOrder, so it can be null or differ from the order
            // argument.
            request.AddParameter("orderID", this.POSOrder?.ID);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            IRestResponse response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);

            // The response content is deserialized before any check of the HTTP status. A failed
            // call is reported in the message box.
            AssociateCustomerToOrderResponse customerContacts;
            try
            {
                // An empty body deserializes to null, which skips every later step without any
                // message.
                customerContacts = JsonConvert.DeserializeObject<AssociateCustomerToOrderResponse>(response.Content);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
                // Returning here leaves the customer and the order untouched.
                return;
            }
            // A Status 0 message is shown even when it comes without a record.
            if (customerContacts != null)
            {
                try
                {
                    if (customerContacts.Status == 0)
                    {
                        AlertManager.ShowAlert(customerContacts.Message);
                    }
                    if (customerContacts.Status == 1 && customerContacts.Record != null)
                    {
                        customer.CustomerDiscountRule = customerContacts.Record?.CustomerDiscountRuleList;
                        customer.CustomerWallets = customerContacts.Record?.CustomerWallets;
                        customer.CustomerCreditVouchers = customerContacts.Record?.CustomerCreditVouchers;
                        customer.MembershipId = customerContacts.Record?.MembershipId;
                        customer.MultipleInventoryPricingSchedule = customerContacts.Record?.MultipleInventoryPricingSchedule;
                        if (order != null)
                        {
                            // A missing ServiceChargeExempt counts as false: null or false gives
                            // "None", true gives "All".
                            order.ServiceChargeExempt = (customerContacts.Record.ServiceChargeExempt ?? false) ? "All" : "None";
                        }
                        if (checkflags)
                        {

                            // The popup opens only for a positive count, with one membership
                            // number and one customer ID in its lists.
                            if (customerContacts.Record.ActiveFlagsCount > 0)
                            {
                                List<string> membershipNumbers = new List<string>();
                                membershipNumbers.Add(customerContacts.Record.MembershipId);

                                List<string> customerIds = new List<string>();
                                customerIds.Add(customer.CustomerId.ToString());
                                objCustomerFlagAlertPopup = new CustomerFlagAlertPopup(membershipNumbers, customerIds, 0);
                                //check if user has enough previllages to delete flags
                                if (!ApplicationData.Instance.CanDeleteFlags())
                                {
                                    // Users without delete rights still see the flags but lose the
                                    // button that deactivates them all.
                                    objCustomerFlagAlertPopup.DeactivateAllBtn.Visibility = Visibility.Collapsed;
                                }
                                // ShowDialog blocks until the popup closes, and the popup stays in
                                // objCustomerFlagAlertPopup afterwards.
                                objCustomerFlagAlertPopup.ShowDialog();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Fields assigned before the exception keep their new values.
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
