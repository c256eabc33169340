/*
 * View model for a settings screen that loads, shows and saves one club's TSW credentials and the
 * custom payment type linked to them. The constructor requests the club's custom payment types,
 * and the view-loaded command then requests the stored credential record. Both requests answer
 * through callbacks in no fixed order, and they share TswIntegrationRec, CustomPaymentTypeList and
 * SelectedCustomPaymentType. Whichever callback runs second picks the selected payment type.
 * Saving sends the current bound values for the club in ApplicationData and reports the server's
 * answer in an alert.
 */
namespace POSApp.ViewModels.Settings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;
    using POSApp.Common;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using Microsoft.Practices.Prism.Commands;
    using Newtonsoft.Json;
    using RestSharp;
    using POSApp.Data.DataModels;
    using System.Collections.ObjectModel;

    /// <summary>
    /// NonShared creation gives each import its own instance, so each view gets fresh state and a
    /// fresh payment type request from the constructor.
    /// </summary>
    [Export(typeof(TswViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TswViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Bound by the view and wired in the constructor; firing it starts the credential load.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveTswSettingCommand { get; set; }
        private string accountId;

        public string AccountID
        {
            get { return accountId; }
            set { accountId = value; RaisePropertyChanged("AccountID"); }
        }

        private string clientId;

        public string ClientID
        {
            get { return clientId; }
            set { clientId = value; RaisePropertyChanged("ClientID"); }
        }

        private string clientSecret;

        public string ClientSecret
        {
            get { return clientSecret; }
            set { clientSecret = value; RaisePropertyChanged("ClientSecret"); }
        }

        private string refreshToken;

        public string RefreshToken
        {
            get { return refreshToken; }
            set { refreshToken = value; RaisePropertyChanged("RefreshToken"); }
        }

        /// <summary>
        /// Set true by the load and save methods and cleared by their callbacks; the payment type
        /// callback also clears it, whatever the response.
        /// </summary>
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        /// <summary>
        /// Holds the loaded record. Its values are copied into the separate bound properties, and
        /// only those properties are sent on save, so editing them leaves this record unchanged.
        /// </summary>
        private TswIntegration tswIntegrationRec;

        public TswIntegration TswIntegrationRec
        {
            get { return tswIntegrationRec; }
            set { tswIntegrationRec = value; RaisePropertyChanged("TswIntegrationRec"); }
        }

        private ObservableCollection<CustomPaymentTypes> customPaymentTypeList;

        public ObservableCollection<CustomPaymentTypes> CustomPaymentTypeList
        {
            get { return customPaymentTypeList; }
            set { customPaymentTypeList = value; RaisePropertyChanged("CustomPaymentTypeList"); }
        }

        private CustomPaymentTypes selectedCustomPaymentType;

        public CustomPaymentTypes SelectedCustomPaymentType
        {
            get { return selectedCustomPaymentType; }
            set { selectedCustomPaymentType = value; RaisePropertyChanged("SelectedCustomPaymentType"); }
        }

        private string baseUrl;

        public string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value; RaisePropertyChanged("BaseUrl"); }
        }

        public TswViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SaveTswSettingCommand = new DelegateCommand(this.SaveTswCredentials);
            // Starts the payment type request before the view loads, so the list is often ready
            // before the credential record arrives.
            GetCustomPaymentTypeList();
        }
        private void ViewLoaded()
        {
            IsBusy = true;
            GetTswSettingByClubId();
        }
        private void GetTswSettingByClubId()
        {

            long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The record is replaced with an empty instance before the request. A payment type
            // list that arrives while this request is pending is therefore matched against this
            // empty instance's CustomPaymentTypeId.
            TswIntegrationRec = new TswIntegration();

            POSDataAccess.GetTswCredentials(ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    TswResponse tswResponse = JsonConvert.DeserializeObject<TswResponse>(xx.Content);
                    // Only a Success status updates fields. If Record or its TswIntegration is
                    // null, the bound fields keep their current values and only the busy flag is
                    // cleared.
                    if (tswResponse.Status == (long)WebStatus.Success)
                    {
                        if (tswResponse.Record != null)
                        {
                            TswIntegrationRec = tswResponse.Record.TswIntegration;
                            if (TswIntegrationRec != null)
                            {
                                ClubId = TswIntegrationRec.ClubId;
                                AccountID = TswIntegrationRec.AccountID;
                                ClientID = TswIntegrationRec.ClientID;
                                ClientSecret = TswIntegrationRec.ClientSecret;
                                RefreshToken = TswIntegrationRec.RefreshToken;
                                // Uses CustomPaymentTypeList filled by the constructor's request;
                                // if the stored record arrives first, the selection is made when
                                // that list arrives.
                                SelectedCustomPaymentType = CustomPaymentTypeList?.FirstOrDefault(yy => yy.Id == TswIntegrationRec.CustomPaymentTypeId);
                                BaseUrl = TswIntegrationRec.BaseUrl;
                            }
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        // Any other status shows the server's own message.
                        AlertManager.ShowAlert(tswResponse.Message);
                    }
                }
                else
                {
                    // A non-OK HTTP status clears the busy flag and shows an error message.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => Telerik.Windows.Controls.RadWindow.Alert("Something went wrong")));
                    IsBusy = false;
                }
            });
        }
        public void GetCustomPaymentTypeList()
        {
            POSDataAccess.GetCustomPaymentTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                // Cleared before the status check, so every outcome of this request ends the busy
                // state.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CustomPaymentTypeResponse customPaymentTypeResponse = JsonConvert.DeserializeObject<CustomPaymentTypeResponse>(xx.Content);
                    // Only Fail counts as an error here; any other status, not just Success, is
                    // handled as usable data.
                    if (customPaymentTypeResponse.Status == (long)WebStatus.Fail)
                    {
                        AlertManager.ShowAlert(customPaymentTypeResponse.Message);
                    }
                    else
                    {
                        // Record is read without a null check. A null payment type array leaves
                        // both the shared and the bound lists as they were.
                        if (customPaymentTypeResponse.Record.customPaymentTypes != null)
                        {
                            if (ApplicationData.Instance.CustomPaymentTypes != null && ApplicationData.Instance.CustomPaymentTypes.Count > 0)
                            {
                                ApplicationData.Instance.CustomPaymentTypes = null;
                            }
                            // The shared application list gets every type the server returned,
                            // deleted ones included.
                            ApplicationData.Instance.CustomPaymentTypes = customPaymentTypeResponse.Record.customPaymentTypes.ToList();
                            List<CustomPaymentTypes> customPaymentTypes = new List<CustomPaymentTypes>();
                            // The bound list drops deleted types. For example, if three are
                            // returned and one has IsDeleted true, the shared list holds three and
                            // the dropdown two. A stored type that has been deleted then finds no
                            // match, and the selection stays null.
                            customPaymentTypes = customPaymentTypeResponse.Record.customPaymentTypes.Where(x => x.IsDeleted == false).ToList();
                            CustomPaymentTypeList = new ObservableCollection<CustomPaymentTypes>(customPaymentTypes);
                            // Reads the record once, so the filter below uses one instance even if
                            // the credential callback replaces the property meanwhile.
                            var savedRec = TswIntegrationRec;
                            // Only fills an empty selection, so a choice already made by the
                            // credential callback or by the user is not overwritten.
                            if (savedRec != null && SelectedCustomPaymentType == null)
                            {
                                SelectedCustomPaymentType = CustomPaymentTypeList.FirstOrDefault(yy => yy.Id == savedRec.CustomPaymentTypeId);
                            }
                        }
                    }
                }
            });
        }
        private void SaveTswCredentials()
        {
            IsBusy = true;
            // ClubId comes from the selected course, not from the loaded record.
            // CustomPaymentTypeId is sent as null when no payment type is selected.
            POSDataAccess.SaveTswCredentials(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                AccountID = this.AccountID,
                ClientID = this.ClientID,
                ClientSecret = this.ClientSecret,
                RefreshToken = this.RefreshToken,
                CustomPaymentTypeId = SelectedCustomPaymentType?.Id,
                BaseUrl = this.BaseUrl
            }, (xx) =>
            {
                // Cleared before the status checks, so success, server failure and HTTP failure
                // all end the busy state.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    TswResponse tswResponse = JsonConvert.DeserializeObject<TswResponse>(xx.Content);
                    if (tswResponse.Status == (long)WebStatus.Success)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            AlertManager.ShowAlert("TSW Saved Successfully");
                        }));
                    }
                    else
                    {
                        // A non-success status shows the server message in a standard message box,
                        // not through AlertManager as the load path does.
                        MessageBox.Show(tswResponse.Message);
                    }

                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                        }));
                }
            });
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; all setup is done in the constructor and
        /// the view-loaded command.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
