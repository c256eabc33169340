/*
 * Edits the two Authorize.Net accounts of the selected course, typed "CP" and "CNP", as stored on
 * ApplicationData. When the club changes, ViewLoaded calls LoadInfo, which copies each account's
 * id, login ID, transaction key and production flag into bound properties. Each of the two save
 * commands reads only its own half back into a single AuthorizeNetAccount and checks the mandatory
 * fields. It then passes a one-account AuthorizeNetAccountsInfo to UpdateSettings. On success the
 * accounts returned by the server replace the course's list and LoadInfo runs again, so the stored
 * ids follow the server. Controls stay disabled while a save is pending and are re-enabled on the
 * UI dispatcher.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System.Windows.Input;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Linq;
using System;
using Telerik.Windows.Controls;
using System.Windows.Threading;
using POSApp.Common;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation gives each importer its own instance, so the loaded ids, field values and
    /// clubId are held per instance.
    /// </summary>
    [Export(typeof(PaymentCenterAuthorizeNetViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentCenterAuthorizeNetViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region  Props 
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Ids of the loaded CP and CNP accounts, or null when the course has no account of that
        /// type. Each save of that type carries this id.
        /// </summary>
        int? cpAccountId;
        int? cnpAccountId;

        string loginID;
        public string APILoginID
        {
            get { return loginID; }
            set
            {
                loginID = value;
                RaisePropertyChanged("APILoginID");
            }
        }

        string transactionKey;
        public string APITransactionKey
        {
            get { return transactionKey; }
            set
            {
                transactionKey = value;
                RaisePropertyChanged("APITransactionKey");
            }
        }

        /// <summary>
        /// Shows the stored nullable production flag, with a missing value shown as false.
        /// </summary>
        bool isProduction;
        public bool IsProduction
        {
            get { return isProduction; }
            set
            {
                isProduction = value;
                RaisePropertyChanged("IsProduction");
            }
        }


        /// <summary>
        /// Bound to the screen's controls and false from the start of a save until it is handled.
        /// </summary>
        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        /// <summary>
        /// The CNP properties mirror the CP ones and are filled from the "CNP" account.
        /// </summary>
        string loginCnpID;
        public string APICnpLoginID
        {
            get { return loginCnpID; }
            set
            {
                loginCnpID = value;
                RaisePropertyChanged("APICnpLoginID");
            }
        }

        string cnpTransactionKey;
        public string APICnpTransactionKey
        {
            get { return cnpTransactionKey; }
            set
            {
                cnpTransactionKey = value;
                RaisePropertyChanged("APICnpTransactionKey");
            }
        }

        bool isCnpProduction;
        public bool IsCnpProduction
        {
            get { return isCnpProduction; }
            set
            {
                isCnpProduction = value;
                RaisePropertyChanged("IsCnpProduction");
            }
        }


        /// <summary>
        /// UpdateSettingsCommand saves only the CP account and UpdateCnpSettingsCommand only the
        /// CNP account, so each request carries one account.
        /// </summary>
        public ICommand UpdateSettingsCommand { get; set; }
        public ICommand UpdateCnpSettingsCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        #endregion
        #region Constructor
        [ImportingConstructor]
        public PaymentCenterAuthorizeNetViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.UpdateSettingsCommand = new DelegateCommand(this.UpdateCpSetting);
            this.UpdateCnpSettingsCommand = new DelegateCommand(this.UpdateCnpSetting);


        }
        #endregion

        #region Methods
        /// <summary>
        /// Club id the fields were last loaded for. It starts at zero, so the first ViewLoaded
        /// loads the fields for any non-zero club id.
        /// </summary>
        long clubId;
        /// <summary>
        /// When the club is unchanged nothing is reloaded, so values typed but not saved are still
        /// there when the view loads again.
        /// </summary>
        private void ViewLoaded()
        {
            // This is to refresh club info after club switch.
            var updatedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            if (this.clubId != updatedClubId)
            {
                this.clubId = updatedClubId;
                // LoadInfo clears a type's fields when no account of that type exists, so the
                // previous club's values for that type do not stay in the fields.
                LoadInfo();

            }

        }

        private void LoadInfo()
        {
            // FirstOrDefault takes the first account of each type, and any further account of the
            // same type is ignored.
            var cpInfo = ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts.FirstOrDefault(a => a.AccountType == "CP");
            if (cpInfo != null)
            {
                this.cpAccountId = cpInfo.Id;
                this.APILoginID = cpInfo.APILoginID;
                this.APITransactionKey = cpInfo.APITransactionKey;
                this.IsProduction = cpInfo.IsProduction ?? false;
            }
            else
            {
                this.cpAccountId = null;
                this.APILoginID = null;
                this.APITransactionKey = null;
                this.IsProduction = false;
            }

            var cpnInfo = ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts.FirstOrDefault(a => a.AccountType == "CNP");
            if (cpnInfo != null)
            {
                this.cnpAccountId = cpnInfo.Id;
                this.APICnpLoginID = cpnInfo.APILoginID;
                this.APICnpTransactionKey = cpnInfo.APITransactionKey;
                this.IsCnpProduction = cpnInfo.IsProduction ?? false;
            }
            else
            {
                this.cnpAccountId = null;
                this.APICnpLoginID = null;
                this.APICnpTransactionKey = null;
                this.IsCnpProduction = false;
            }


        }

        /// <summary>
        /// Controls are disabled before validation, which is why the rejection path below has to
        /// re-enable them.
        /// </summary>
        private void UpdateCpSetting()
        {
            this.IsControlsEnabled = false;
            var accountSettings = this.GetCpSettings();

            // A save is refused when the transaction key is empty, or when there is no account id
            // and the login ID is empty. Example: Id null, login "" and key "k" is refused, while
            // Id 7 with the same values is sent.
            if ((!accountSettings.Id.HasValue && string.IsNullOrEmpty(accountSettings.APILoginID)) ||
                string.IsNullOrEmpty(accountSettings.APITransactionKey))
            {

                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    RadWindow.Alert("Login ID and Transaction Key are mandatory.");

                    IsControlsEnabled = true;
                }));
                return;
            }

            // The single account is wrapped with the CourseId it carries, which comes from clubId.
            var account = new AuthorizeNetAccountsInfo();
            account.CourseId = accountSettings.CourseId;
            account.AuthorizeNetAccounts = new System.Collections.Generic.List<AuthorizeNetAccount>();
            account.AuthorizeNetAccounts.Add(accountSettings);
            this.UpdateSettings(account);

        }

        private void UpdateCnpSetting()
        {
            this.IsControlsEnabled = false;
            var accountSettings = this.GetCnpSettings();

            if ((!accountSettings.Id.HasValue && string.IsNullOrEmpty(accountSettings.APILoginID)) ||
                string.IsNullOrEmpty(accountSettings.APITransactionKey))
            {

                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    RadWindow.Alert("Login ID and Transaction Key are mandatory.");

                    IsControlsEnabled = true;
                }));
                return;
            }

            var account = new AuthorizeNetAccountsInfo();
            account.CourseId = accountSettings.CourseId;
            account.AuthorizeNetAccounts = new System.Collections.Generic.List<AuthorizeNetAccount>();
            account.AuthorizeNetAccounts.Add(accountSettings);
            this.UpdateSettings(account);

        }

        /// <summary>
        /// Sends the wrapped account through DataAccess and handles the reply in the callback.
        /// Unauthorized logs out and leaves controls disabled, and any non-OK status or null body
        /// leads to the failure alert.
        /// </summary>
        private void UpdateSettings(AuthorizeNetAccountsInfo account)
        {

            DataAccess.UpdateAuthorizeNetAccount(account, (x) =>
            {

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                AuthorizeNetAccountUpdateResponse response = null;

                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<AuthorizeNetAccountUpdateResponse>(x.Content);
                }
                else
                {
                    // Non-OK replies get the shared error handling here and then also the failure
                    // alert, because response is still null.
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Failed to Update Autorize .Net Settings. Try again later.");
                        IsControlsEnabled = true;
                    }));

                    return;

                }
                else if (response.Status == 0 && response.Message != "success")
                {
                    // Status 0 counts as a failure only when Message is not "success". For
                    // example, Status 0 with "success" takes the success branch.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);

                        IsControlsEnabled = true;
                    }));

                    return;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsControlsEnabled = true;

                        // The server's returned accounts replace the course's list, and LoadInfo
                        // then refills both CP and CNP fields from it. A newly created account's
                        // id therefore lands in cpAccountId or cnpAccountId, and the next save
                        // carries it. Unsaved edits to the other account type are overwritten by
                        // this reload.
                        ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts = response.Record.AuthorizeNetAccounts;

                        LoadInfo();

                        AlertManager.ShowAlert("Account Settings Updated Successfully!", null, 2000);
                    }));
                }
            });
        }

        /// <summary>
        /// Builds both accounts in one AuthorizeNetAccountsInfo, CP first and CNP second, from the
        /// current field values and the course id taken from clubId.
        /// </summary>
        private AuthorizeNetAccountsInfo GetSettings()
        {
            var currentInfo = new AuthorizeNetAccountsInfo();
            // Convert.ToInt32 throws OverflowException for a club id above int.MaxValue. A club id
            // of 42 becomes CourseId 42.
            currentInfo.CourseId = Convert.ToInt32(this.clubId);
            currentInfo.AuthorizeNetAccounts = new System.Collections.Generic.List<AuthorizeNetAccount>();

            AuthorizeNetAccount c1 = new AuthorizeNetAccount();
            c1.Id = this.cpAccountId;
            c1.APILoginID = this.APILoginID;
            c1.APITransactionKey = this.APITransactionKey;
            c1.IsProduction = this.IsProduction;
            c1.AccountType = "CP";
            currentInfo.AuthorizeNetAccounts.Add(c1);

            AuthorizeNetAccount c2 = new AuthorizeNetAccount();
            c2.Id = this.cnpAccountId;
            c2.APILoginID = this.APICnpLoginID;
            c2.APITransactionKey = this.APICnpTransactionKey;
            c2.IsProduction = this.IsCnpProduction;
            c2.AccountType = "CNP";
            currentInfo.AuthorizeNetAccounts.Add(c2);

            return currentInfo;

        }

        /// <summary>
        /// Copies the CP fields and the CP id into a new account tagged "CP", with CourseId taken
        /// from clubId.
        /// </summary>
        private AuthorizeNetAccount GetCpSettings()
        {
            var currentInfo = new AuthorizeNetAccount();

            currentInfo.CourseId = Convert.ToInt32(this.clubId);
            currentInfo.Id = this.cpAccountId;
            currentInfo.APILoginID = this.APILoginID;
            currentInfo.APITransactionKey = this.APITransactionKey;
            currentInfo.IsProduction = this.IsProduction;
            currentInfo.AccountType = "CP";

            return currentInfo;
        }

        /// <summary>
        /// Same as GetCpSettings but reads the CNP fields and tags the account "CNP".
        /// </summary>
        private AuthorizeNetAccount GetCnpSettings()
        {
            var currentInfo = new AuthorizeNetAccount();

            currentInfo.CourseId = Convert.ToInt32(this.clubId);
            currentInfo.Id = this.cnpAccountId;
            currentInfo.APILoginID = this.APICnpLoginID;
            currentInfo.APITransactionKey = this.APICnpTransactionKey;
            currentInfo.IsProduction = this.IsCnpProduction;
            currentInfo.AccountType = "CNP";

            return currentInfo;
        }
        #endregion

        /// <summary>
        /// Empty body required by IPartImportsSatisfiedNotification. MEF calls it once the imports
        /// are set.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
