/*
 * Posts a credit or debit adjustment for one voucher to a REST endpoint and reports the server's
 * answer. The constructor stores the window, event aggregator and voucher, then starts in credit
 * mode. The Credit and Debit setters keep the consider option in step: credit enables it, and
 * debit clears and disables it. OnVoucherAwardAdjustment builds a JSON body from the bound fields
 * and from terminal, club and, optionally, user data in ApplicationData, then awaits the POST.
 * When the reply has status 1 it sets IsClosePopup and raises AfterSave, with IsBusy set during
 * the call.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.DialogWindows;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(VoucherAdjustmentViewModel))]
    public class VoucherAdjustmentViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region "Variables"
        /// <summary>
        /// Stored by the constructor; no code here reads it afterwards.
        /// </summary>
        VoucherAdjustmentWindow voucherAdjustmentWindow;
        Voucher selectedMember;
        bool isCreditChecked;
        bool isDebitChecked;
        bool isConsiderAmountEnabled;
        bool isConsiderChecked;
        bool isClosePopup;

        decimal amount;
        string description;

        bool isBusy;
        #endregion

        public IEventAggregator EventAggregator { get; set; }

        #region "Properties"

        public Voucher SelectedMember
        {
            get => selectedMember;
            set
            {
                selectedMember = value;
                RaisePropertyChanged("SelectedMember");
            }
        }

        public bool IsCreditChecked
        {
            get => isCreditChecked;
            set
            {
                // Unlike the debit setter, this leaves IsConsiderChecked and IsDebitChecked as
                // they were; it only enables the consider option.
                if (value)
                    IsConsiderAmountEnabled = true;
                isCreditChecked = value;
                RaisePropertyChanged("IsCreditChecked");
            }
        }
        public bool IsDebitChecked
        {
            get => isDebitChecked;
            set
            {
                // Debit clears and disables the consider option, so IsBalanceCredited is sent as
                // false for a debit unless IsConsiderChecked is set again later.
                if (value)
                {
                    IsConsiderAmountEnabled = false;
                    IsConsiderChecked = false;
                }
                isDebitChecked = value;
                RaisePropertyChanged("IsDebitChecked");
            }
        }

        public bool IsConsiderAmountEnabled
        {
            get => isConsiderAmountEnabled;
            set
            {
                isConsiderAmountEnabled = value;
                RaisePropertyChanged("IsConsiderAmountEnabled");
            }
        }

        public bool IsConsiderChecked
        {
            get => isConsiderChecked;
            set
            {
                isConsiderChecked = value;
                RaisePropertyChanged("IsConsiderChecked");
            }
        }

        public bool IsClosePopup
        {
            get => isClosePopup;
            set
            {
                isClosePopup = value;
                RaisePropertyChanged("IsClosePopup");
            }
        }

        public decimal Amount
        {
            get => amount;
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        #endregion

        #region "Events"
        public event EventHandler AfterSave;
        #endregion

        #region "Constructor"
        public VoucherAdjustmentViewModel(VoucherAdjustmentWindow voucherAdjustmentWindow, IEventAggregator eventAggregator, Voucher voucher)
        {
            this.voucherAdjustmentWindow = voucherAdjustmentWindow;
            this.EventAggregator = eventAggregator;
            SelectedMember = voucher;

            // Going through the property rather than the field also runs the setter, which enables
            // the consider option.
            IsCreditChecked = true;
        }
        #endregion

        #region "Methods"

        public async Task OnVoucherAwardAdjustment()
        {
            IsBusy = true;
            // Stays 0 unless the AssociateEmpToOrders setting converts to true; the user Id then
            // passes through Convert.ToInt32 before being stored in the nullable long.
            long? EmployeeID = 0;
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.AssociateEmpToOrders))
            {
                EmployeeID = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
            }
            // IsCreditIssue and IsAdjustment come straight from the two check flags, so both are
            // sent as given even if both are true.
            var parms = new
            {
                VoucherId = SelectedMember.Id,
                Amount = Amount,
                Comments = Description,
                IsCreditIssue = IsCreditChecked,
                IsAdjustment = IsDebitChecked,
                TerminalId = ApplicationData.Instance.TerminalId,
                IsBalanceCredited = IsConsiderChecked,
                EmployeeID = EmployeeID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };

            var restClient = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.VoucherAwardAdjustment, Method.POST);

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(parms);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // Nothing here cancels this token source, so the await lasts until RestSharp completes
            // the request.
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var response = await restClient.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            // An empty body gives null and a non-JSON body shows the error; with null, nothing
            // further is shown and only IsBusy is reset.
            ObjectResponseBody ResponseModel = null;
            try
            {
                ResponseModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ObjectResponseBody>(response.Content);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            if (ResponseModel != null)
            {
                try
                {
                    // Status 0 shows the server message and returns with IsBusy cleared and the
                    // popup left open; a status other than 0 or 1 shows nothing and only clears
                    // IsBusy below.
                    if (ResponseModel.Status == 0)
                    {
                        MessageBox.Show(ResponseModel.Message);
                        IsBusy = false;
                        return;
                    }
                    if (ResponseModel.Status == 1)
                    {
                        // The close flag is raised before AfterSave runs; handlers receive true as
                        // the sender and null event arguments.
                        IsClosePopup = true;
                        if (AfterSave != null)
                            AfterSave(true, null);
                        AlertManager.ShowAlert(ResponseModel.Message, null, 2000);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            IsBusy = false;
        }


        #endregion

        /// <summary>
        /// MEF calls this once imports are set; it does nothing.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
