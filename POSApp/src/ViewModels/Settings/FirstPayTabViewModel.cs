/*
 * Edits FirstPay payment credentials at two levels, the selected club and the current terminal,
 * each held in its own parallel set of bindable properties. Loading the view starts two concurrent
 * requests that fill those two sets. Each save command posts one set through the same update call
 * and, on success, reloads that set from the server. A separate command posts the First American
 * integration toggle and, on success, copies the returned value into both this view model and the
 * shared application settings. Network results arrive in callbacks that clear IsBusy and report
 * errors through message boxes or alerts.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.Views.Reports;
using RestSharp;
using System;
using System.Net;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.Data;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared means MEF builds a new instance for every import, so each settings tab holds its
    /// own copy of the entered credentials.
    /// </summary>
    [Export(typeof(FirstPayTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FirstPayTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Club-level credential fields. GetFirstPayCredentialsByClubId fills them and
        /// SaveFirstPayCredentials sends them. The nullable flags stay null until a record is
        /// loaded or the user sets them.
        /// </summary>
        private string bankId;
        private string merchantId;
        private string tid;
        private string restMerchantId;
        private string processorId;
        private string achRestMerchantId;
        private string achRestProcessorId;
        private string transactionCenterId;
        private string ecommProcessorID;
        private bool? isCheckWithSpreedly;
        private bool? isCheckUseSwipe;

        /// <summary>
        /// Terminal-level counterparts of the club fields above, with the same meaning per field.
        /// GetFirstPayTerminalCredentialsByClubId fills them and SaveFirstPayTerminalCredentials
        /// sends them.
        /// </summary>
        private string TerminalbankId;
        private string TerminalmerchantId;
        private string Terminaltid;
        private string TerminalrestMerchantId;
        private string TerminalprocessorId;
        private string TerminalachRestMerchantId;
        private string TerminalachRestProcessorId;
        private string TerminaltransactionCenterId;
        private string TerminalecommProcessorID;
        private bool? isTerminalCheckWithSpreedly;
        private bool? isTerminalCheckUseSwipe;

        /// <summary>
        /// Backing field for the toggle that TerminalSpecificFirstAmericanIntegrationMethod posts;
        /// the constructor seeds it from the cached application settings.
        /// </summary>
        private bool? isTerminalSpecificFirstAmericanIntegration;

        /// <summary>
        /// Bound by the view; the constructor wires each command to one private method below.
        /// </summary>
        public ICommand SaveFirstPayCredentialsCommand { get; set; }
        public ICommand SaveFirstPayTerminalCredentialsCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand TerminalSpecificFirstAmericanIntegrationCommand { get; set; }

        /// <summary>
        /// All properties below share one pattern: the setter stores the value and raises
        /// PropertyChanged on every assignment, even for an equal value, so bindings refresh after
        /// each bulk copy from a loaded record.
        /// </summary>
        public string BankId
        {
            get { return bankId; }
            set
            {
                bankId = value;
                RaisePropertyChanged(() => BankId);
            }
        }

        public string MerchantId
        {
            get { return merchantId; }
            set
            {
                merchantId = value;
                RaisePropertyChanged(() => MerchantId);
            }
        }

        public string Tid
        {
            get { return tid; }
            set
            {
                tid = value;
                RaisePropertyChanged(() => Tid);
            }
        }

        public string RestMerchantId
        {
            get { return restMerchantId; }
            set
            {
                restMerchantId = value;
                RaisePropertyChanged(() => RestMerchantId);
            }
        }

        public string ProcessorId
        {
            get { return processorId; }
            set
            {
                processorId = value;
                RaisePropertyChanged(() => ProcessorId);
            }
        }


        /// <summary>
        /// Sent as ACHMerchantID in the payload and filled from the same record member on load.
        /// </summary>
        public string ACHRestMerchantId
        {
            get { return achRestMerchantId; }
            set
            {
                achRestMerchantId = value;
                RaisePropertyChanged(() => ACHRestMerchantId);
            }
        }

        /// <summary>
        /// Backed by achRestProcessorId and mapped to ACHProcessorID both ways, so the property,
        /// field and payload names all differ.
        /// </summary>
        public string ACHProcessorId
        {
            get { return achRestProcessorId; }
            set
            {
                achRestProcessorId = value;
                RaisePropertyChanged(() => ACHProcessorId);
            }
        }

        public string TransactionCenterId
        {
            get { return transactionCenterId; }
            set
            {
                transactionCenterId = value;
                RaisePropertyChanged(() => TransactionCenterId);
            }
        }

        public string EcommProcessorID
        {
            get { return ecommProcessorID; }
            set
            {
                ecommProcessorID = value;
                RaisePropertyChanged(() => EcommProcessorID);
            }
        }

        public bool? IsCheckWithSpreedly
        {
            get { return isCheckWithSpreedly; }
            set
            {
                isCheckWithSpreedly = value;
                RaisePropertyChanged(() => IsCheckWithSpreedly);
            }
        }

        public bool? IsCheckUseSwipe
        {
            get { return isCheckUseSwipe; }
            set
            {
                isCheckUseSwipe = value;
                RaisePropertyChanged(() => IsCheckUseSwipe);
            }
        }

        /// <summary>
        /// Terminal-level properties, each mapped to the same FirstPayAccount member as its
        /// club-level twin when loading and saving.
        /// </summary>
        public string TerminalBankId
        {
            get { return TerminalbankId; }
            set
            {
                TerminalbankId = value;
                RaisePropertyChanged(() => TerminalBankId);
            }
        }

        public string TerminalMerchantId
        {
            get { return TerminalmerchantId; }
            set
            {
                TerminalmerchantId = value;
                RaisePropertyChanged(() => TerminalMerchantId);
            }
        }

        public string TerminalTid
        {
            get { return Terminaltid; }
            set
            {
                Terminaltid = value;
                RaisePropertyChanged(() => TerminalTid);
            }
        }

        public string TerminalRestMerchantId
        {
            get { return TerminalrestMerchantId; }
            set
            {
                TerminalrestMerchantId = value;
                RaisePropertyChanged(() => TerminalRestMerchantId);
            }
        }

        public string TerminalProcessorId
        {
            get { return TerminalprocessorId; }
            set
            {
                TerminalprocessorId = value;
                RaisePropertyChanged(() => TerminalProcessorId);
            }
        }


        public string TerminalACHRestMerchantId
        {
            get { return TerminalachRestMerchantId; }
            set
            {
                TerminalachRestMerchantId = value;
                RaisePropertyChanged(() => TerminalACHRestMerchantId);
            }
        }

        public string TerminalACHProcessorId
        {
            get { return TerminalachRestProcessorId; }
            set
            {
                TerminalachRestProcessorId = value;
                RaisePropertyChanged(() => TerminalACHProcessorId);
            }
        }

        public string TerminalTransactionCenterId
        {
            get { return TerminaltransactionCenterId; }
            set
            {
                TerminaltransactionCenterId = value;
                RaisePropertyChanged(() => TerminalTransactionCenterId);
            }
        }

        public string TerminalEcommProcessorID
        {
            get { return TerminalecommProcessorID; }
            set
            {
                TerminalecommProcessorID = value;
                RaisePropertyChanged(() => TerminalEcommProcessorID);
            }
        }

        public bool? IsTerminalCheckWithSpreedly
        {
            get { return isTerminalCheckWithSpreedly; }
            set
            {
                isTerminalCheckWithSpreedly = value;
                RaisePropertyChanged(() => IsTerminalCheckWithSpreedly);
            }
        }

        public bool? IsTerminalCheckUseSwipe
        {
            get { return isTerminalCheckUseSwipe; }
            set
            {
                isTerminalCheckUseSwipe = value;
                RaisePropertyChanged(() => IsTerminalCheckUseSwipe);
            }
        }

        public bool? IsTerminalSpecificFirstAmericanIntegration
        {
            get { return isTerminalSpecificFirstAmericanIntegration; }
            set
            {
                isTerminalSpecificFirstAmericanIntegration = value;
                RaisePropertyChanged(() => IsTerminalSpecificFirstAmericanIntegration);
            }
        }


        /// <summary>
        /// Both load callbacks write this from their record's TerminalId, so whichever response
        /// arrives last decides the value. The terminal save reads
        /// ApplicationData.Instance.TerminalId instead of this property.
        /// </summary>
        private long? terminalId;
        public long? TerminalId
        {
            get { return terminalId; }

            set
            {
                terminalId = value;
                RaisePropertyChanged(() => TerminalId);
            }
        }


        /// <summary>
        /// Drives the busy indicator; requests set it true and their callbacks clear it.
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
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Only the commands are created here and no data is fetched. The toggle is read from the
        /// cached application settings, and Convert.ToBoolean turns a null setting into false.
        /// </summary>
        public FirstPayTabViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            TerminalSpecificFirstAmericanIntegrationCommand = new DelegateCommand(TerminalSpecificFirstAmericanIntegrationMethod);
            SaveFirstPayCredentialsCommand = new DelegateCommand(SaveFirstPayCredentials);
            SaveFirstPayTerminalCredentialsCommand = new DelegateCommand(SaveFirstPayTerminalCredentials);
            this.IsTerminalSpecificFirstAmericanIntegration = Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration);
        }

        /// <summary>
        /// Posts the current toggle value with the selected club's id and with the current user's
        /// Id, converted to long, as TerminalId.
        /// </summary>
        private void TerminalSpecificFirstAmericanIntegrationMethod()
        {
            POSDataAccess.SaveTeetimeWebsiteSetting(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, TerminalId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id), Terminalvalue = IsTerminalSpecificFirstAmericanIntegration },
            (xx) =>
            {
                // A 401 logs the user out. Any status other than 401 or 200 is ignored and leaves
                // the toggle and the settings as they were.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserialisation, the alert and the property updates are queued on the UI
                    // dispatcher rather than run in the callback itself.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AppSettingsResponse appsettingResponse = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        // The server's message is shown whether or not the save worked.
                        AlertManager.ShowAlert(appsettingResponse.Message);
                        IsBusy = false;
                        // Only a Successful status overwrites the local toggle and
                        // ApplicationData's setting with the returned record, which keeps both
                        // equal to what the server stored.
                        if (appsettingResponse.Status == Status.Successful)
                        {
                            this.IsTerminalSpecificFirstAmericanIntegration = Convert.ToBoolean(appsettingResponse.Record.TerminalSpecificFirstAmericanIntegration);
                            ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration = appsettingResponse.Record.TerminalSpecificFirstAmericanIntegration;
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// Both loads start at once under one busy flag, and each callback clears IsBusy on its
        /// own. The indicator therefore drops as soon as the first response arrives. The two calls
        /// fill separate property sets, except that both write TerminalId.
        /// </summary>
        private void ViewLoaded()
        {
            IsBusy = true;
            GetFirstPayCredentialsByClubId();
            GetFirstPayTerminalCredentialsByClubId();
        }

        /// <summary>
        /// Fetches the club-wide record by the selected club's id and copies it into the club-level
        /// properties.
        /// </summary>
        private void GetFirstPayCredentialsByClubId()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // ApplicationData.Instance.TerminalId must hold a value here; otherwise .Value throws
            // InvalidOperationException before any request is sent.
            long terminalId = ApplicationData.Instance.TerminalId.Value;

            POSDataAccess.GetFirstPayCredentials(clubId,
                (xx) =>
                {
                    // Any non-200 response, 401 included, only clears IsBusy, shows no message and
                    // leaves the fields as they were.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        FirstPayAccountResponse response = JsonConvert.DeserializeObject<FirstPayAccountResponse>(xx.Content);
                        if (response.Status == Status.Successful)
                        {
                            // A successful response without a record leaves every field at its
                            // previous value.
                            if (response.Record != null)
                            {
                                clubId = response.Record.ClubId;
                                this.BankId = response.Record.BankID;
                                this.MerchantId = response.Record.MerchantID;
                                this.Tid = response.Record.TID;
                                this.RestMerchantId = response.Record.RestAPIMerchantKey;
                                this.ProcessorId = response.Record.RestAPIProcessorID;
                                this.ACHRestMerchantId = response.Record.ACHMerchantID;
                                this.ACHProcessorId = response.Record.ACHProcessorID;
                                this.TransactionCenterId = response.Record.TransactionCenterID;
                                this.EcommProcessorID = response.Record.EcommProcessorID;
                                this.IsCheckWithSpreedly = response.Record.WithSpreedly;
                                this.IsCheckUseSwipe = response.Record.UseSwipe;
                                this.TerminalId = response.Record.TerminalId;
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            IsBusy = false;
                            // A non-successful status shows the server's message in a modal box.
                            MessageBox.Show(response.Message);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Builds the club-level payload, which has no TerminalId, and checks the required fields.
        /// If they pass it posts the payload, and on success it reloads the club fields so the form
        /// shows the stored record.
        /// </summary>
        private void SaveFirstPayCredentials()
        {
            IsBusy = true;
            FirstPayAccount firstPayAccount = new FirstPayAccount()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                BankID = this.BankId,
                MerchantID = this.MerchantId,
                TID = this.Tid,
                RestAPIMerchantKey = this.RestMerchantId,
                RestAPIProcessorID = this.ProcessorId,
                ACHMerchantID = this.ACHRestMerchantId,
                ACHProcessorID = this.ACHProcessorId,
                TransactionCenterID = this.TransactionCenterId,
                EcommProcessorID = this.EcommProcessorID,
                WithSpreedly = this.IsCheckWithSpreedly,
                UseSwipe = this.IsCheckUseSwipe
            };

            // The | operators evaluate all three checks, and any one non-empty field lets the save
            // proceed. For example, BankId "", MerchantId "M1" and Tid null give false | true |
            // false = true. If all three are empty, the required-fields message appears instead.
            if (!string.IsNullOrEmpty(this.BankId) |
                !string.IsNullOrEmpty(this.MerchantId) |
                !string.IsNullOrEmpty(this.Tid))
            {
                POSDataAccess.UpdateFirstPayCredentials(firstPayAccount,
                    (xx) =>
                    {
                        // IsBusy is cleared before the status is checked, so every outcome ends
                        // the busy state.
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            FirstPayAccountResponse response = JsonConvert.DeserializeObject<FirstPayAccountResponse>(xx.Content);
                            if (response.Status == Status.Successful)
                            {
                                // The reload and the alert run concurrently; the reload's callback
                                // overwrites the club fields with the record the server now holds.
                                GetFirstPayCredentialsByClubId();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AlertManager.ShowAlert("FirstPay Account Saved Successfully");
                                }));
                            }
                            else
                            {
                                MessageBox.Show(response.Message);
                            }
                        }
                        else
                        {
                            // Any non-200 status, 401 included, shows one generic alert on the UI
                            // dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Something went wrong");
                            }));
                        }
                    });
            }
            else
            {
                // A failed check ends here without any request being sent.
                IsBusy = false;
                HandleResponseMessage("Please enter required fields!");
            }
        }

        /// <summary>
        /// Follows the same flow as GetFirstPayCredentialsByClubId, but the request is keyed by
        /// both club and terminal and fills the Terminal* properties.
        /// </summary>
        private void GetFirstPayTerminalCredentialsByClubId()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // TerminalId must have a value here, or .Value throws before the request.
            long terminalId = ApplicationData.Instance.TerminalId.Value;

            POSDataAccess.GetFirstPayCredentialsTerminalSpecific(clubId, terminalId,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        FirstPayAccountResponse response = JsonConvert.DeserializeObject<FirstPayAccountResponse>(xx.Content);
                        if (response.Status == Status.Successful)
                        {
                            if (response.Record != null)
                            {
                                clubId = response.Record.ClubId;
                                this.TerminalBankId = response.Record.BankID;
                                this.TerminalMerchantId = response.Record.MerchantID;
                                this.TerminalTid = response.Record.TID;
                                this.TerminalRestMerchantId = response.Record.RestAPIMerchantKey;
                                this.TerminalProcessorId = response.Record.RestAPIProcessorID;
                                this.TerminalACHRestMerchantId = response.Record.ACHMerchantID;
                                this.TerminalACHProcessorId = response.Record.ACHProcessorID;
                                this.TerminalTransactionCenterId = response.Record.TransactionCenterID;
                                this.TerminalEcommProcessorID = response.Record.EcommProcessorID;
                                this.IsTerminalCheckWithSpreedly = response.Record.WithSpreedly;
                                this.IsTerminalCheckUseSwipe = response.Record.UseSwipe;
                                this.TerminalId = response.Record.TerminalId;
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            // Unlike the club-level load, a non-successful status here clears
                            // IsBusy without showing any message.
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Mirrors SaveFirstPayCredentials for the terminal set. The payload differs only in
        /// carrying ApplicationData.Instance.TerminalId, and success reloads the terminal fields
        /// instead of the club fields.
        /// </summary>
        private void SaveFirstPayTerminalCredentials()
        {
            IsBusy = true;
            FirstPayAccount firstPayAccount = new FirstPayAccount()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalId = ApplicationData.Instance.TerminalId,
                BankID = this.TerminalBankId,
                MerchantID = this.TerminalMerchantId,
                TID = this.TerminalTid,
                RestAPIMerchantKey = this.TerminalRestMerchantId,
                RestAPIProcessorID = this.TerminalProcessorId,
                ACHMerchantID = this.TerminalACHRestMerchantId,
                ACHProcessorID = this.TerminalACHProcessorId,
                TransactionCenterID = this.TerminalTransactionCenterId,
                EcommProcessorID = this.TerminalEcommProcessorID,
                WithSpreedly = this.IsTerminalCheckWithSpreedly,
                UseSwipe = this.IsTerminalCheckUseSwipe
            };

            // Applies the same any-of-three rule to the terminal bank, merchant and TID: one
            // non-empty value is enough, and all three empty blocks the request.
            if (!string.IsNullOrEmpty(this.TerminalBankId) |
                !string.IsNullOrEmpty(this.TerminalMerchantId) |
                !string.IsNullOrEmpty(this.TerminalTid))
            {
                POSDataAccess.UpdateFirstPayCredentials(firstPayAccount,
                    (xx) =>
                    {
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            FirstPayAccountResponse response = JsonConvert.DeserializeObject<FirstPayAccountResponse>(xx.Content);
                            if (response.Status == Status.Successful)
                            {
                                // Refreshes only the terminal set; the club-level fields stay as
                                // they are.
                                GetFirstPayTerminalCredentialsByClubId();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AlertManager.ShowAlert("FirstPay Account Saved Successfully");
                                }));
                            }
                            else
                            {
                                MessageBox.Show(response.Message);
                            }
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Something went wrong");
                            }));
                        }
                    });
            }
            else
            {
                IsBusy = false;
                HandleResponseMessage("Please enter required fields!");
            }
        }

        /// <summary>
        /// The body is empty, so MEF finishing the imports starts no work; ViewLoadedCommand drives
        /// loading instead.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
