/*
 * Shows and saves the SoundPayments account settings for the current club and terminal. When the
 * view loads, the credentials are fetched, and a record with Status 1 is copied field by field
 * into bindable properties. Saving builds a SoundPaymentAccounts model from those properties, with
 * club, terminal ID and timestamps taken from the application. It posts only when at least one of
 * MerchantId, SerialNo or TerminalId is filled, and fetches again after a successful save. IsBusy
 * is set before each request and cleared on every callback path.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared means MEF builds a new instance for every import.
    /// </summary>
    [Export(typeof(SoundPaymentsTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SoundPaymentsTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties

        /// <summary>
        /// Bound to the save action; it takes no parameter and reads the current property values.
        /// </summary>
        public ICommand SaveSoundPaymentsCredentialsCommand { get; set; }

        /// <summary>
        /// Triggered by the view's loaded event to fetch the stored account.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        #region SoundPaymentAccounts

        /// <summary>
        /// These fields mirror the server's SoundPaymentAccounts record; each setter raises change
        /// notification even when the value is unchanged.
        /// </summary>
        private string dbaName;
        public string DBAName
        {
            get { return dbaName; }
            set
            {
                dbaName = value;
                RaisePropertyChanged("DBAName");
            }
        }

        private string merchantId;
        public string MerchantId
        {
            get { return merchantId; }
            set
            {
                merchantId = value;
                RaisePropertyChanged("MerchantId");
            }
        }

        private string serialNo;
        public string SerialNo
        {
            get { return serialNo; }
            set
            {
                serialNo = value;
                RaisePropertyChanged("SerialNo");
            }
        }

        private string terminalId;
        public string TerminalId
        {
            get { return terminalId; }
            set
            {
                terminalId = value;
                RaisePropertyChanged("TerminalId");
            }
        }

        private string token;
        public string Token
        {
            get { return token; }
            set
            {
                token = value;
                RaisePropertyChanged("Token");
            }
        }

        private string posId;
        public string POSId
        {
            get { return posId; }
            set
            {
                posId = value;
                RaisePropertyChanged("POSId");
            }
        }

        private string posUsername;
        public string POSUsername
        {
            get { return posUsername; }
            set
            {
                posUsername = value;
                RaisePropertyChanged("POSUsername");
            }
        }

        private string posPassword;
        public string POSPassword
        {
            get { return posPassword; }
            set
            {
                posPassword = value;
                RaisePropertyChanged("POSPassword");
            }
        }
        /// <summary>
        /// Filled from the server for display, but a save sends the application's terminal ID in
        /// its place.
        /// </summary>
        private string ccposTerminalId;
        public string CCPOSTerminalId
        {
            get { return ccposTerminalId; }
            set
            {
                ccposTerminalId = value;
                RaisePropertyChanged("CCPOSTerminalId");
            }
        }
        /// <summary>
        /// Filled from the record, but a save sends ApplicationData's selected club instead of this
        /// value.
        /// </summary>
        private long clubId;
        public long ClubId
        {
            get { return clubId; }
            set
            {
                clubId = value;
                RaisePropertyChanged("ClubId");
            }
        }
        private bool isCheckUseSwipe;
        public bool IsCheckUseSwipe
        {
            get { return isCheckUseSwipe; }
            set
            {
                isCheckUseSwipe = value;
                RaisePropertyChanged("IsCheckUseSwipe");
            }
        }

        /// <summary>
        /// Both timestamps come from the server for display; a save sends the current UTC time in
        /// each.
        /// </summary>
        private DateTime? createdAt;
        public DateTime? CreatedAt
        {
            get { return createdAt; }
            set
            {
                createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }

        private DateTime? updatedAt;
        public DateTime? UpdatedAt
        {
            get { return updatedAt; }
            set
            {
                updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
        }
        #endregion

        /// <summary>
        /// Raised while a request is pending and cleared on each response path.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }


        #endregion

        #region "Constructors and Destructors"
        public SoundPaymentsTabViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SaveSoundPaymentsCredentialsCommand = new DelegateCommand(this.SaveSoundPaymentsCredentials);
        }
        #endregion
        #region Methods

        private void ViewLoaded()
        {
            // Busy is raised here rather than inside the fetch, so the fetch that follows a save
            // runs without raising it again.
            this.IsBusy = true;
            GetSoundPaymentsCredentialsByClubId();
        }

        private void GetSoundPaymentsCredentialsByClubId()
        {
            long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The terminal ID is sent along with the club ID, so the account is looked up per club
            // and terminal.
            long terminalID = (long)ApplicationData.Instance.TerminalId;
            POSDataAccess.GetSoundPaymentsCredentials(ClubId, terminalID, (Action<IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var SoundPaymentsCredentialsResponce = JsonConvert.DeserializeObject<SoundPaymentAccountsResponse>(xx.Content);
                    if (SoundPaymentsCredentialsResponce.Status == 1)
                    {
                        // A success with no Record leaves the fields as they were, for example
                        // blank for a club with no account yet.
                        if (SoundPaymentsCredentialsResponce.Record != null)
                        {
                            DBAName = SoundPaymentsCredentialsResponce.Record.DBAName;
                            MerchantId = SoundPaymentsCredentialsResponce.Record.MerchantId;
                            SerialNo = SoundPaymentsCredentialsResponce.Record.SerialNo;
                            TerminalId = SoundPaymentsCredentialsResponce.Record.TerminalId;                            
                            Token = SoundPaymentsCredentialsResponce.Record.Token;
                            POSId = SoundPaymentsCredentialsResponce.Record.POSId;                           
                            POSUsername = SoundPaymentsCredentialsResponce.Record.POSUsername;
                            POSPassword = SoundPaymentsCredentialsResponce.Record.POSPassword;
                            CCPOSTerminalId = SoundPaymentsCredentialsResponce.Record.CCPOSTerminalId;
                            this.ClubId = SoundPaymentsCredentialsResponce.Record.ClubId;
                            IsCheckUseSwipe = SoundPaymentsCredentialsResponce.Record.UseSwipe;
                            CreatedAt = SoundPaymentsCredentialsResponce.Record.CreatedAt;
                            UpdatedAt = SoundPaymentsCredentialsResponce.Record.UpdatedAt;
                        }
                        this.IsBusy = false;
                    }
                    else
                    {
                        this.IsBusy = false;
                        // A Status other than 1 shows the server's message in a WinForms message
                        // box.
                        MessageBox.Show(SoundPaymentsCredentialsResponce.Message);
                    }
                }
                else
                {
                    // A response that is not OK clears the busy flag without telling the user.
                    this.IsBusy = false;
                }
            }));
        }
        private void SaveSoundPaymentsCredentials()
        {
            this.IsBusy = true;
            // The model is built before the check below, so a rejected save still builds it but
            // never sends it.
            SoundPaymentAccounts model = new SoundPaymentAccounts()
            {
                DBAName = DBAName,
                MerchantId = MerchantId,                
                SerialNo = SerialNo,
                TerminalId = TerminalId,
                Token = Token,
                POSId = POSId,
                POSUsername = POSUsername,
                POSPassword = POSPassword,
                CCPOSTerminalId = (ApplicationData.Instance.TerminalId).ToString(),
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UseSwipe = IsCheckUseSwipe,
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
            };
            // The non-short-circuit | evaluates all three checks but gives the same result as ||.
            // For example, with only SerialNo filled the save still goes ahead.
            if (!string.IsNullOrEmpty(MerchantId) | !string.IsNullOrEmpty(SerialNo) | !string.IsNullOrEmpty(TerminalId))
            {
                POSDataAccess.UpdateSoundPaymentsCredentials(model, xx =>
                {
                    // Busy is cleared as soon as the response arrives, whatever its status.
                    this.IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var soundPaymentsResponce = JsonConvert.DeserializeObject<SoundPaymentAccountsResponse>(xx.Content);
                        if (soundPaymentsResponce.Status == 1)
                        {
                            // The fetch after saving refreshes the fields, including the server's
                            // timestamps, from the stored record.
                            GetSoundPaymentsCredentialsByClubId();
                            Application.Current.Dispatcher.BeginInvoke((new Action(() =>
                            {
                                AlertManager.ShowAlert("SoundPayments Account Saved Successfully");
                            })));
                        }
                        else
                        { 
                            // A Status other than 1 shows the server's message, and the form keeps
                            // what the user entered.
                            MessageBox.Show(soundPaymentsResponce.Message);
                        }
                    }
                    else
                    {
                        // A response that is not OK shows only a generic alert, and the server's
                        // content is not read.
                        Application.Current.Dispatcher.BeginInvoke((new Action(() =>
                        {
                            RadWindow.Alert("Something went wrong");
                        })));
                    }
                });
            }
            else
            {
                this.IsBusy = false;
                // No request is made; the message goes through the base class handler.
                this.HandleResponseMessage("Please enter required fields!");
            }
        }
        #endregion

        /// <summary>
        /// Empty; the interface requires it, and no work follows the imports.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

    }
}
