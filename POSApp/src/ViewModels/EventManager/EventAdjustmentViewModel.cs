/*
 * Records a credit or debit ledger adjustment against a banquet event from a dialog. The
 * constructor starts two asynchronous lookups, for chart of accounts and QB vendors, and their
 * callbacks fill the selection lists on the UI dispatcher when the responses arrive.
 * OnEventAdjustment checks the settings-driven rules, builds a JSON body from the bound properties
 * and application data, and POSTs it. On Status 1 it sets IsClosePopup and raises AfterSave. The
 * credit and debit setters switch whether the consider-amount option is enabled, and IsBusy
 * brackets the submission.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;

using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using System.Collections.ObjectModel;
using POSApp.Config;
using System.Net;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Exported for MEF under its concrete type; the constructor needs the dialog window, the
    /// aggregator and the event, so each instance is built with those three arguments.
    /// </summary>
    [Export(typeof(EventAdjustmentViewModel))]
    public class EventAdjustmentViewModel : ViewModelBase
    {

        EventAdjustmentDialogWindow eventAdjustmentWindow;
        public IEventAggregator EventAggregator { get; set; }


        /// <summary>
        /// Raised only after the server answers with Status 1, with true as the sender and null
        /// event args.
        /// </summary>
        public event EventHandler AfterSave;

        private BanquetEvent selectedEvent;
        public BanquetEvent SelectedEvent
        {
            get
            {
                return selectedEvent;
            }
            set
            {
                selectedEvent = value;
                RaisePropertyChanged("SelectedEvent");
            }
        }


        private bool isCreditChecked;
        public bool IsCreditChecked
        {
            get
            {
                return isCreditChecked;
            }
            set
            {

                // Checking credit re-enables the consider-amount option but leaves
                // IsConsiderChecked as it was; unchecking credit changes nothing else, and this
                // setter never clears IsDebitChecked.
                if (value == true)
                {
                    IsConsiderAmountEnabled = true;
                }

                isCreditChecked = value;
                RaisePropertyChanged("IsCreditChecked");
            }
        }

        private bool isDebitChecked;
        public bool IsDebitChecked
        {
            get
            {
                return isDebitChecked;
            }
            set
            {

                // Checking debit disables the consider-amount option and also clears
                // IsConsiderChecked, so the option cannot stay selected while disabled;
                // IsCreditChecked is not touched here.
                if (value == true)
                {
                    IsConsiderAmountEnabled = false;
                    IsConsiderChecked = false;
                }

                isDebitChecked = value;
                RaisePropertyChanged("IsDebitChecked");
            }
        }

        private bool isConsiderAmountEnabled;
        public bool IsConsiderAmountEnabled
        {
            get
            {
                return isConsiderAmountEnabled;
            }
            set
            {
                isConsiderAmountEnabled = value;
                RaisePropertyChanged("IsConsiderAmountEnabled");
            }
        }

        private bool isConsiderChecked;
        public bool IsConsiderChecked
        {
            get
            {
                return isConsiderChecked;
            }
            set
            {
                isConsiderChecked = value;
                RaisePropertyChanged("IsConsiderChecked");
            }
        }

        /// <summary>
        /// Set to true only after a successful save; nothing in this class sets it back to false.
        /// </summary>
        private bool isClosePopup;
        public bool IsClosePopup
        {
            get
            {
                return isClosePopup;
            }
            set
            {
                isClosePopup = value;
                RaisePropertyChanged("IsClosePopup");
            }
        }

        private decimal amount;
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }

        private string description;
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        /// <summary>
        /// Starts collapsed; the constructor shows it only when the date-specific adjustment
        /// setting is on.
        /// </summary>
        private Visibility adjustmentDateVisibility = Visibility.Collapsed;

        public Visibility AdjustmentDateVisibility
        {
            get { return adjustmentDateVisibility; }
            set { adjustmentDateVisibility = value; RaisePropertyChanged("AdjustmentDateVisibility"); }
        }
        /// <summary>
        /// Stays null unless a date is picked, and is sent as adjustmentdate unchanged, so an
        /// unpicked date goes out as JSON null.
        /// </summary>
        private DateTime? adjustmentDate;

        public DateTime? AdjustmentDate
        {
            get { return adjustmentDate; }
            set { adjustmentDate = value; RaisePropertyChanged("AdjustmentDate"); }
        }

        /// <summary>
        /// True while OnEventAdjustment runs; it is cleared on the validation return, on the Status
        /// 0 return and at the end of the method.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }



        ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        public ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get
            {
                return chartOfAccountsList;
            }
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }
        /// <summary>
        /// Unlike the other properties, kept through the base class's
        /// GetPropertyValue/SetPropertyValue helpers rather than a field here; it stays null until
        /// the user picks an account, and null is sent as a null ChartOfAccountId.
        /// </summary>
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount
        {
            get { return GetPropertyValue<CustomPaymentTypeChartOfAccounts>(); }
            set { SetPropertyValue(value); }
        }
        ObservableCollection<CustomQBVendors> qBVendorList;
        public ObservableCollection<CustomQBVendors> QBVendorsList
        {
            get
            {
                return qBVendorList;
            }
            set
            {
                qBVendorList = value;
                RaisePropertyChanged("QBVendorsList");
            }
        }
        public CustomQBVendors SelectedQBVendor
        {
            get { return GetPropertyValue<CustomQBVendors>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The two lookups start before the fields are set, but their results are applied later on
        /// the dispatcher. Setting IsCreditChecked through its setter also enables the
        /// consider-amount option, so a new dialog opens as a credit.
        /// </summary>
        public EventAdjustmentViewModel(EventAdjustmentDialogWindow eventAdjustmentWindow, IEventAggregator eventAggregator, BanquetEvent eventdata)
        {
            LoadChartOfAccounts();
            LoadQBVendors();
            this.eventAdjustmentWindow = eventAdjustmentWindow;
            this.EventAggregator = eventAggregator;
            SelectedEvent = eventdata;
            IsCreditChecked = true;
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.AllowDateSpecificEventLedgerAdjustments))
                AdjustmentDateVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Reads the selected course's club id and asks POSDataAccess for its chart of accounts.
        /// The reply is handled on the UI dispatcher: an empty or unparsable-to-null body is
        /// ignored, Status 1 replaces the list, and any other status shows the server message.
        /// </summary>
        private void LoadChartOfAccounts()
        {
            // This catch covers only setting up the call; exceptions thrown inside the dispatched
            // callback are not caught here.
            try
            {
                var Id = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                POSDataAccess.GetChartOfAccounts(Id, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A missing body is turned into an empty string before parsing; a null
                        // result is then dropped by the check below, leaving the list unchanged.
                        var data = JsonConvert.DeserializeObject<CustomPaymentTypeChartOfAccountsBody>(x.Content ?? string.Empty);
                        if (data == null)
                            return;
                        if (data.Status == 1)
                        {
                            // A success reply without accounts still replaces the list with an
                            // empty collection, so the view never binds to a stale list.
                            if (data.Record.ChartOfAccounts != null)
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>(data.Record.ChartOfAccounts);
                            else
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                        }
                        else
                        {
                            AlertManager.ShowAlert(data.Message);
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the chart-of-accounts lookup but for QB vendors, except that an error while
        /// starting the call is shown in a Windows Forms message box instead of through
        /// AlertManager.
        /// </summary>
        private void LoadQBVendors()
        {
            try
            {
                var Id = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                POSDataAccess.GetQBVendors(Id, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var data = JsonConvert.DeserializeObject<CustomQBVendorsBody>(x.Content ?? string.Empty);
                        if (data == null)
                            return;
                        if (data.Status == 1)
                        {
                            if (data.Record.QBVendorList != null)
                                QBVendorsList = new ObservableCollection<CustomQBVendors>(data.Record.QBVendorList);
                            else
                                QBVendorsList = new ObservableCollection<CustomQBVendors>();
                        }
                        else
                        {
                            AlertManager.ShowAlert(data.Message);
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString(), "Fairway Ledger QB Sync App", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Validates, posts the adjustment and handles the reply; it is async, so the UI stays
        /// responsive while the request is in flight.
        /// </summary>
        public async Task OnEventAdjustment()
        {
            IsBusy = true;
            // Stays 0 unless employees are associated with orders, so employeeid is sent as 0
            // rather than null in that case.
            long? userId = 0;
            bool isAssiateEmpToOrder = Convert.ToBoolean(ApplicationData.Instance.Settings.AssociateEmpToOrders);
            // A chart of account is enforced only when this setting is on; otherwise a null
            // ChartOfAccountId may be sent.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.RequireChartofAccountforEventAdjustment))
            {
                if (SelectedChartOfAccount == null)
                {
                    MessageBox.Show("Please select valid chart of account");
                    IsBusy = false;
                    return;
                }
            }

            if (isAssiateEmpToOrder)
            {
                // The current user's id must be convertible to a 32-bit integer, or
                // Convert.ToInt32 throws before the request is built.
                userId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
            }
            // The anonymous object's member names become the JSON keys exactly as written, mixed
            // casing included. Credit and debit go out as two separate flags, so the server
            // receives both values.
            var clientRequest = new
            {
                eventid = SelectedEvent.ID,
                amount = Amount,
                description = Description,
                iscredit = IsCreditChecked,
                isdebit = IsDebitChecked,
                ChartOfAccountId = SelectedChartOfAccount?.Id,
                QuickbookVendorId = SelectedQBVendor?.Id,
                terminalid = ApplicationData.Instance.TerminalId,
                employeeid = userId,
                adjustmentdate = AdjustmentDate,

            };

            string courseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EventAdjustment, Method.POST);
            var jsonToSend = JsonConvert.SerializeObject(clientRequest);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            // The API key and user token headers both come from RestConfig.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");

            // Nothing here cancels this source, so the token only fills the call's signature and
            // the request runs until the client returns.
            CancellationTokenSource source = new CancellationTokenSource();
            CancellationToken token = source.Token;
            var response = await client.ExecuteTaskAsync(request, token);
            ObjectResponseBody data = null;
            try
            {
                // If the body cannot be parsed, the full exception text is shown, data stays null,
                // and the method falls through to clear IsBusy.
                data = JsonConvert.DeserializeObject<ObjectResponseBody>(response.Content);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            if (data != null)
            {
                try
                {
                    // Status 0 shows the server message and keeps the dialog open for correction.
                    // Statuses other than 0 and 1 only clear IsBusy.
                    if (data.Status == 0)
                    {
                        MessageBox.Show(data.Message);
                        IsBusy = false;
                        return;
                    }

                    if (data.Status == 1)
                    {
                        // Order matters for listeners: the close flag is raised first, then
                        // AfterSave, then the success alert with the server message.
                        IsClosePopup = true;
                        AfterSave?.Invoke(true, null);
                        AlertManager.ShowAlert(data.Message);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            IsBusy = false;
        }
    }

}
