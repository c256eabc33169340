/*
 * Edits the LightSpeedIntegration settings of the club currently selected in ApplicationData.
 * ViewLoadedCommand raises IsBusy and asks POSDataAccess for the club's record. When the HTTP
 * status is OK and the body's Status is 1, each field of the returned record is copied into its
 * matching bindable property. SaveLightSpeedCommand goes the other way: it builds a fresh record
 * from those properties plus the selected club's id, and sends it only when an account id or a
 * client id has been entered. IsBusy is raised at the start of each request and lowered on every
 * response branch, and outcomes are reported through AlertManager, RadWindow or a message box.
 */
using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using System;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Common;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using System.Net;
using Telerik.Windows.Controls;
using Colors = System.Drawing.Color;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type with a NonShared policy, so each import gets a new
    /// instance and its loaded values are not shared with other views.
    /// </summary>
    [Export(typeof(LightSpeedViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class LightSpeedViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Backing fields for the thirteen string properties below. A load fills them from the
        /// server record, and a save reads them back one by one into a new record.
        /// </summary>
        private string accountId;
        private string clientId;
        private string clientSecret;
        private string refreshToken;
        private string teeTimeItemId;
        private string groupTeeTimeItemId;
        private string membershipPaymentTypeId;
        private string membershipSaleLineId;
        private string processingFeeSaleLineID;
        private string quickMenuCustomFieldId;
        /// <summary>
        /// Set while a load or save request is outstanding, and announced through the IsBusy
        /// property's change notification.
        /// </summary>
        private bool isBusy;
        private string _ErangeSmallBucketItemId;
        private string _ErangeMediumBucketItemId;
        private string _ErangeLargeBucketItemId;

        #region INTERNAL PROPERTIES
        /// <summary>
        /// Record from the most recent load. It is replaced with an empty instance when a load
        /// starts, then with the server's record, which may be null. Save never reads it.
        /// </summary>
        private POSApp.Data.DataModels.Settings.LightSpeedIntegration lightSpeedIntegrationRec;
        #endregion

        #region INTERFACE PROPERTIES

        #region ICommand Properties
        public ICommand SaveLightSpeedCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }


        #endregion
        /// <summary>
        /// Each setter below stores the value and raises PropertyChanged with its own property
        /// name, so bound inputs refresh when a load copies server values in.
        /// </summary>
        public string AccountID
        {
            get
            {
                return accountId;
            }
            set
            {
                accountId = value;
                RaisePropertyChanged(nameof(AccountID));
            }
        }

        public string ClientID
        {
            get
            {
                return clientId;
            }
            set
            {
                clientId = value;
                RaisePropertyChanged(nameof(ClientID));
            }
        }
        public string ClientSecret
        {
            get
            {
                return clientSecret;
            }
            set
            {
                clientSecret = value;
                RaisePropertyChanged(nameof(ClientSecret));
            }
        }
        public string RefreshToken
        {
            get
            {
                return refreshToken;
            }
            set
            {
                refreshToken = value;
                RaisePropertyChanged(nameof(RefreshToken));
            }
        }
        public string TeeTimeItemId
        {
            get
            {
                return teeTimeItemId;
            }
            set
            {
                teeTimeItemId = value;
                RaisePropertyChanged(nameof(TeeTimeItemId));
            }
        }
        public string GroupTeeTimeItemId
        {
            get
            {
                return groupTeeTimeItemId;
            }
            set
            {
                groupTeeTimeItemId = value;
                RaisePropertyChanged(nameof(GroupTeeTimeItemId));
            }
        }
        public string MembershipPaymentTypeId
        {
            get
            {
                return membershipPaymentTypeId;
            }
            set
            {
                membershipPaymentTypeId = value;
                RaisePropertyChanged(nameof(MembershipPaymentTypeId));
            }
        }

        public string MembershipSaleLineId
        {
            get
            {
                return membershipSaleLineId;
            }
            set
            {
                membershipSaleLineId = value;
                RaisePropertyChanged(nameof(MembershipSaleLineId));
            }
        }

        public string ProcessingFeeSaleLineID
        {
            get
            {
                return processingFeeSaleLineID;
            }
            set
            {
                processingFeeSaleLineID = value;
                RaisePropertyChanged(nameof(ProcessingFeeSaleLineID));
            }
        }
        public string QuickMenuCustomFieldId
        {
            get
            {
                return quickMenuCustomFieldId;
            }
            set
            {
                quickMenuCustomFieldId = value;
                RaisePropertyChanged(nameof(QuickMenuCustomFieldId));
            }
        }
      
        
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        /// <summary>
        /// Raises PropertyChanged on every assignment, including the empty placeholder assigned at
        /// the start of each load.
        /// </summary>
        public POSApp.Data.DataModels.Settings.LightSpeedIntegration LightSpeedIntegrationRec
        {
            get
            {
                return lightSpeedIntegrationRec;
            }
            set
            {
                lightSpeedIntegrationRec = value;
                RaisePropertyChanged(nameof(LightSpeedIntegrationRec));
            }
        }
        public string ErangeSmallBucketItemId
        {
            get
            {
                return _ErangeSmallBucketItemId;
            }
            set
            {
                _ErangeSmallBucketItemId = value;
                RaisePropertyChanged(nameof(ErangeSmallBucketItemId));
            }
        }
        public string ErangeMediumBucketItemId
        {
            get
            {
                return _ErangeMediumBucketItemId;
            }
            set
            {
                _ErangeMediumBucketItemId = value;
                RaisePropertyChanged(nameof(ErangeMediumBucketItemId));
            }
        }
        public string ErangeLargeBucketItemId
        {
            get
            {
                return _ErangeLargeBucketItemId;
            }
            set
            {
                _ErangeLargeBucketItemId = value;
                RaisePropertyChanged(nameof(ErangeLargeBucketItemId));
            }
        }
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Only wires the two commands; nothing is fetched until ViewLoadedCommand runs.
        /// </summary>
        public LightSpeedViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveLightSpeedCommand = new DelegateCommand(SaveLightSpeedCredentials);
        }
      
        /// <summary>
        /// IsBusy goes up before the request is made, and every branch of the load callback lowers
        /// it again.
        /// </summary>
        private void ViewLoaded()
        {
            IsBusy = true;
            GetLightSpeedCredentialsByClubId();
        }
        #endregion
        /// <summary>
        /// Requests the selected club's record and copies it into the properties after four nested
        /// checks: HTTP OK, Status 1, a non-null Record, and a non-null LightSpeedIntegration. If
        /// Record or the integration is null, IsBusy is cleared but the properties keep the values
        /// they already held. For example, a second load that finds no record leaves the first
        /// load's AccountID in place.
        /// </summary>
        private void GetLightSpeedCredentialsByClubId()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Reset to an empty record before the call, so a failed or empty response does not
            // leave an earlier load's record here.
            LightSpeedIntegrationRec = new Data.DataModels.Settings.LightSpeedIntegration();
            POSDataAccess.GetLightSpeedCredentials(clubId, (x) =>
            {
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    // The body is parsed only on HTTP OK. Its Status field then decides success at
                    // application level, and only 1 counts as success in this code.
                    var responseBody = JsonConvert.DeserializeObject<Data.DataModels.Settings.LightSpeedResponse>(x.Content);
                    if (responseBody.Status == 1)
                    {
                        if (responseBody.Record != null)
                        {
                            LightSpeedIntegrationRec = responseBody.Record.LightSpeedIntegration;
                            if (LightSpeedIntegrationRec != null)
                            {
                                clubId = LightSpeedIntegrationRec.ClubId;
                                AccountID = LightSpeedIntegrationRec.AccountID;
                                ClientID = LightSpeedIntegrationRec.ClientID;
                                ClientSecret = LightSpeedIntegrationRec.ClientSecret;
                                RefreshToken = LightSpeedIntegrationRec.RefreshToken;
                                TeeTimeItemId = LightSpeedIntegrationRec.TeeTimeItemId;
                                GroupTeeTimeItemId = LightSpeedIntegrationRec.GroupTeeTimeItemId;
                                MembershipPaymentTypeId = LightSpeedIntegrationRec.MembershipPaymentTypeId;
                                MembershipSaleLineId = LightSpeedIntegrationRec.MembershipSaleLineId;
                                ErangeSmallBucketItemId = LightSpeedIntegrationRec.ErangeSmallBucketItemId;
                                ErangeMediumBucketItemId = LightSpeedIntegrationRec.ErangeMediumBucketItemId;
                                ErangeLargeBucketItemId = LightSpeedIntegrationRec.ErangeLargeBucketItemId;
                                ProcessingFeeSaleLineID = LightSpeedIntegrationRec.ProcessingFeeSaleLineID;
                                QuickMenuCustomFieldId = LightSpeedIntegrationRec.QuickMenuCustomFieldId;
                            }
                        }
                        IsBusy = false;
                       
                    }
                    else
                    {
                        IsBusy = false;
                        // For any Status other than 1, the server-supplied message is shown as it
                        // is.
                        AlertManager.ShowAlert(responseBody.Message);
                    }
                }
                else
                {
                    // A non-OK HTTP status clears the busy flag and shows an error message.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => RadWindow.Alert("Something went wrong")));
                    IsBusy = false; 
                    return;
                }
            });
        }
        /// <summary>
        /// Builds a new LightSpeedIntegration from the current property values instead of editing
        /// LightSpeedIntegrationRec. As a result, the ClubId sent is the club selected at save
        /// time, not the one the record was loaded for.
        /// </summary>
        private void SaveLightSpeedCredentials()
        {
            IsBusy = true;
            Data.DataModels.Settings.LightSpeedIntegration record = new Data.DataModels.Settings.LightSpeedIntegration();
            record.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            record.AccountID = AccountID;
            record.ClientID = ClientID;
            record.ClientSecret = ClientSecret;
            record.RefreshToken = RefreshToken;
            record.TeeTimeItemId = TeeTimeItemId;
            record.GroupTeeTimeItemId = GroupTeeTimeItemId;
            record.MembershipPaymentTypeId = MembershipPaymentTypeId;
            record.MembershipSaleLineId = MembershipSaleLineId;
            record.ProcessingFeeSaleLineID = ProcessingFeeSaleLineID;
            record.QuickMenuCustomFieldId = QuickMenuCustomFieldId;
            record.ErangeSmallBucketItemId = ErangeSmallBucketItemId;
            record.ErangeMediumBucketItemId = ErangeMediumBucketItemId;
            record.ErangeLargeBucketItemId = ErangeLargeBucketItemId;
         
            // Either id is enough: an empty AccountID with a filled ClientID still sends the
            // request, and only both being null or empty stops it. No other field is checked,
            // ClientSecret and RefreshToken included. Both operands are plain checks with no side
            // effects, so the single | gives the same result as ||.
            if ((!string.IsNullOrEmpty(AccountID)  | !string.IsNullOrEmpty(ClientID) ))
            {
                POSDataAccess.SaveLightSpeedCredentials(record, (x) =>
                {
                    // Cleared first, so every response, success or failure, ends the busy state.
                    IsBusy = false;
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var responseBody = JsonConvert.DeserializeObject<Data.DataModels.Settings.LightSpeedResponse>(x.Content);
                        if (responseBody.Status == 1)
                        {
                            // Posted through the UI dispatcher, which queues the alert on the UI
                            // thread whatever thread runs this callback.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>

                            {
                                AlertManager.ShowAlert("Light Speed Saved Successfully");
                            }));
                        }
                        else
                        {
                            // A Status other than 1 shows the server's message in a plain message
                            // box.
                            MessageBox.Show(responseBody.Message);
                        }
                    }
                    else
                    {
                        // Every non-OK HTTP status gets the same generic alert, and the body is
                        // not read.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>

                        {
                            RadWindow.Alert("Something went wrong");
                        }));
                    }
                });
            }
            else
            {
                // When validation fails, the server is never contacted. The busy flag is lowered
                // here because no callback will run to do it.
                IsBusy = false;
                HandleResponseMessage("Please enter required fields!", null);
            }
        }
        /// <summary>
        /// Required by IPartImportsSatisfiedNotification. MEF calls it once imports are set, and it
        /// does no work here.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
