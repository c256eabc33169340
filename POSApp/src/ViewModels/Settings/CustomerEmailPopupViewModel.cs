/*
 * Drives one customer e-mail dialog in two modes chosen at construction. In edit mode the record's
 * name, e-mail and invoice flag are copied into separate editable properties, so the record itself
 * is left untouched and only the request carries the changes. In add mode those properties start
 * at their defaults. OnAddEmail validates the input, sends the matching request, and uses one
 * callback for both requests. The callback reports the server message and raises After_Update on
 * success.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.CRM;
using Microsoft.Practices.Prism.Events;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Customer e-mail popup view model: adds a new e-mail for a customer or updates one in place.
    /// </summary>
    [Export(typeof(CustomerEmailPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerEmailPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with a null sender and null args after the server reports a successful save.
        /// </summary>
        public event EventHandler After_Update;

        /// <summary>
        /// The e-mail being edited, or, in add mode, a carrier for CustomerId only.
        /// </summary>
        CustomerEmailList customerEmailList;
        /// <summary>
        /// True sends an update keyed by the e-mail's Id; false sends an insert keyed by its
        /// CustomerId.
        /// </summary>
        bool isEdit;
        DialogWindows.Customers.CustomerEmailPopup customerEmailPopup;

        public CustomerEmailPopupViewModel(DialogWindows.Customers.CustomerEmailPopup customerEmailPopup, CustomerEmailList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            this.customerEmailPopup = customerEmailPopup;
            customerEmailList = obj;
            this.isEdit = isEdit;
            if (isEdit == true)
            {
                Name = customerEmailList.Name;
                Email = customerEmailList.Email;
                SendMembershipInvoices = customerEmailList.SendMembershipInvoices;
            }
        }

        string name;
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged("Name"); }
        }

        string email;
        public string Email
        {
            get { return email; }
            set { email = value; RaisePropertyChanged("Email"); }
        }

        bool sendMembershipInvoices;
        public bool SendMembershipInvoices
        {
            get { return sendMembershipInvoices; }
            set { sendMembershipInvoices = value; RaisePropertyChanged("SendMembershipInvoices"); }
        }

        /// <summary>
        /// Adds the e-mail (add mode) or updates it (edit mode).
        /// </summary>
        public void OnAddEmail()
        {
            // Only the e-mail is required; a blank name is sent as is.
            if (string.IsNullOrWhiteSpace(Email))
            {
                AlertManager.ShowAlert("Email cannot be empty");
                return;
            }
            // A 401 logs out, an OK response is read on the UI thread, and any other status is
            // dropped without a message.
            Action<RestSharp.IRestResponse> callback = xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = JsonConvert.DeserializeObject<CustomerEmailResponseBody>(xx.Content);
                        AlertManager.ShowAlert(result.Message);
                        // Status is a bool here. The message is shown whether or not it is true,
                        // but only true raises After_Update.
                        if (result.Status)
                        {
                            After_Update?.Invoke(null, null);
                        }
                    }));
                }
            };
            // Only exceptions thrown out of the POSDataAccess calls reach this handler; their
            // message goes to HandleResponseMessage.
            try
            {
                if (isEdit == true)
                {
                    POSDataAccess.AddUpdateCustomerEmails(new { id = customerEmailList.Id, name = Name, email = Email, sendMembershipInvoices = SendMembershipInvoices }, callback);
                }
                else
                {
                    POSDataAccess.AddNewCustomerEmails(new { customerId = customerEmailList.CustomerId, name = Name, email = Email, sendMembershipInvoices = SendMembershipInvoices }, callback);
                }
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message, null);
            }
        }
    }
}
