/*
 * Edits the selected club's QuickBooks connection and default account mappings through one set of
 * bindable properties. ViewLoadedCommand fetches the stored account and copies it into those
 * properties. SaveQuickBookAccountCommand posts every property as one anonymous payload and, on
 * success, reloads from the server and shows an alert. IsBusy tracks requests in flight, and
 * IsSaveEnable is off during a save and restored on every completion path. A 401 on either call
 * logs the user out.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared means each import gets a fresh instance with its own form values.
    /// </summary>
    [Export(typeof(QuickBookTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickBookTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// MEF sets these property imports after construction, so they are still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private long clubId;

        /// <summary>
        /// The string properties below share one pattern: the setter stores the value and raises
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private string companyId;

        public string CompanyId
        {
            get { return companyId; }
            set
            {
                companyId = value;
                RaisePropertyChanged(() => CompanyId);
            }
        }

        private string connectionKey;
        public string ConnectionKey
        {
            get { return connectionKey; }
            set
            {
                connectionKey = value;
                RaisePropertyChanged(() => ConnectionKey);
            }
        }
        private string connectionSecret;
        public string ConnectionSecret
        {
            get { return connectionSecret; }
            set
            {
                connectionSecret = value;
                RaisePropertyChanged(() => ConnectionSecret);
            }
        }
        private string defaultQBIncomeAccount;
        public string DefaultQBIncomeAccount
        {
            get { return defaultQBIncomeAccount; }
            set
            {
                defaultQBIncomeAccount = value;
                RaisePropertyChanged(() => DefaultQBIncomeAccount);
            }
        }
        private string defaultQBAssetAccount;
        public string DefaultQBAssetAccount
        {
            get { return defaultQBAssetAccount; }
            set
            {
                defaultQBAssetAccount = value;
                RaisePropertyChanged(() => DefaultQBAssetAccount);
            }
        }

        private string defaultQBCOGSAccount;
        public string DefaultQBCOGSAccount
        {
            get { return defaultQBCOGSAccount; }
            set
            {
                defaultQBCOGSAccount = value;
                RaisePropertyChanged(() => DefaultQBCOGSAccount);
            }
        }

        private string defaultQBGreenFeeIncomeAccount;
        public string DefaultQBGreenFeeIncomeAccount
        {
            get { return defaultQBGreenFeeIncomeAccount; }
            set
            {
                defaultQBGreenFeeIncomeAccount = value;
                RaisePropertyChanged(() => DefaultQBGreenFeeIncomeAccount);
            }
        }
        private string creditVoucherSalesIncomeAccount;
        public string CreditVoucherSalesIncomeAccount
        {
            get { return creditVoucherSalesIncomeAccount; }
            set
            {
                creditVoucherSalesIncomeAccount = value;
                RaisePropertyChanged(() => CreditVoucherSalesIncomeAccount);
            }
        }
        private string taxAgencyVendor;
        public string TaxAgencyVendor
        {
            get { return taxAgencyVendor; }
            set
            {
                taxAgencyVendor = value;
                RaisePropertyChanged(() => TaxAgencyVendor);
            }
        }

        private bool isBusy;


        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get
            {
                return isControlEnabled;
            }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged(() => IsControlsEnabled);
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
                RaisePropertyChanged(() => IsBusy);
            }
        }


        /// <summary>
        /// Starts true, so Save is available before anything loads; SaveQuickBookAccount turns it
        /// off while a request is pending.
        /// </summary>
        private bool isSaveEnable = true;

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set { isSaveEnable = value; RaisePropertyChanged(() => IsSaveEnable); }
        }

        public ICommand SaveQuickBookAccountCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        private string salesTaxAccount;
        public string SalesTaxAccount
        {
            get { return salesTaxAccount; }
            set
            {
                salesTaxAccount = value;
                RaisePropertyChanged(() => SalesTaxAccount);
            }
        }
        private string salesTaxId;

        public string SalesTaxId
        {
            get { return salesTaxId; }
            set
            {
                salesTaxId = value;
                RaisePropertyChanged(() => SalesTaxId);
            }
        }



        private bool qBBarcodesEnabled;
        public bool QBBarcodesEnabled
        {
            get { return qBBarcodesEnabled; }
            set
            {
                qBBarcodesEnabled = value;
                RaisePropertyChanged(() => QBBarcodesEnabled);
            }
        }


        /// <summary>
        /// MEF builds the instance through this parameterless constructor, which only wires the
        /// commands. No data is loaded until the view fires ViewLoadedCommand.
        /// </summary>
        [ImportingConstructor]
        public QuickBookTabViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SaveQuickBookAccountCommand = new DelegateCommand(this.SaveQuickBookAccount);

        }

        /// <summary>
        /// Sets IsBusy before the fetch; the callback clears it on success, on a failed status and
        /// on other errors.
        /// </summary>
        private void ViewLoaded()
        {
            this.IsBusy = true;
            GetQuickBooksAccountByClub();
        }

        /// <summary>
        /// Reads the selected club's id at call time, so a change of club is picked up on the next
        /// load or save.
        /// </summary>
        private void GetQuickBooksAccountByClub()
        {
            POSDataAccess.GetQuickBookAccount(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        QuickBooksAccountResponse response = JsonConvert.DeserializeObject<QuickBooksAccountResponse>(xx.Content);
                        if (response.Status == Status.Successful)
                        {
                            IsBusy = false;
                            // When no account is stored, QuickBooksAccount is null and every
                            // property keeps its previous value.
                            if (response.Record.QuickBooksAccount != null)
                            {
                                this.CompanyId = response.Record.QuickBooksAccount.CompanyId;
                                this.ConnectionKey = response.Record.QuickBooksAccount.ConnectionKey;
                                this.ConnectionSecret = response.Record.QuickBooksAccount.ConnectionSecret;
                                this.DefaultQBIncomeAccount = response.Record.QuickBooksAccount.DefaultQBIncomeAccount;
                                this.DefaultQBAssetAccount = response.Record.QuickBooksAccount.DefaultQBAssetAccount;
                                this.DefaultQBCOGSAccount = response.Record.QuickBooksAccount.DefaultQBCOGSAccount;
                                this.DefaultQBGreenFeeIncomeAccount = response.Record.QuickBooksAccount.DefaultQBGreenFeeIncomeAccount;
                                this.CreditVoucherSalesIncomeAccount = response.Record.QuickBooksAccount.CreditVoucherSalesIncomeAccount;
                                this.TaxAgencyVendor = response.Record.QuickBooksAccount.TaxAgencyVendor;
                                this.SalesTaxAccount = response.Record.QuickBooksAccount.SalesTaxAccount;
                                this.SalesTaxId = response.Record.QuickBooksAccount.SalesTaxId;
                                this.QBBarcodesEnabled = response.Record.QuickBooksAccount.QBBarcodesEnabled;
                            }
                        }
                        else
                        {
                            IsBusy = false;
                            // A failed status shows the server's message directly from the
                            // callback, while the generic error below goes through the dispatcher.
                            MessageBox.Show(response.Message);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                });
        }

        /// <summary>
        /// Disables Save and marks the view busy, then posts the fields exactly as they are, with
        /// no client-side validation.
        /// </summary>
        private void SaveQuickBookAccount()
        {
            IsSaveEnable = false;
            IsBusy = true;
            // ClubId is read from the selected course when the command runs, not from the clubId
            // field.
            POSDataAccess.SaveQuickBookAccount(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CompanyId = this.CompanyId, ConnectionKey = this.ConnectionKey, ConnectionSecret = this.ConnectionSecret, 
                DefaultQBIncomeAccount = this.DefaultQBIncomeAccount, DefaultQBAssetAccount = this.DefaultQBAssetAccount, DefaultQBCOGSAccount = this.DefaultQBCOGSAccount, DefaultQBGreenFeeIncomeAccount = this.DefaultQBGreenFeeIncomeAccount,
                CreditVoucherSalesIncomeAccount = this.CreditVoucherSalesIncomeAccount, TaxAgencyVendor = this.TaxAgencyVendor, SalesTaxAccount = this.SalesTaxAccount, SalesTaxId = this.SalesTaxId, QBBarcodesEnabled = this.QBBarcodesEnabled },
                (xx) =>
                {
                    // IsBusy is cleared before the status is checked, so every outcome ends it.
                    // Each branch below restores IsSaveEnable separately.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                    }

                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        QuickBooksAccountResponse response = JsonConvert.DeserializeObject<QuickBooksAccountResponse>(xx.Content);
                        if (response.Status == Status.Successful)
                        {
                            // On success the reload, the alert and re-enabling Save all run in one
                            // action queued on the UI dispatcher, so Save stays disabled until
                            // that action runs.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                GetQuickBooksAccountByClub();
                                AlertManager.ShowAlert("QuickBooks Account Saved Successfully");
                                IsSaveEnable = true;
                            }));
                        }
                        else
                        {
                            // On a failed status Save is re-enabled right away, so the user can
                            // correct the fields and try again.
                            MessageBox.Show(response.Message);
                            IsSaveEnable = true;
                        }

                    }
                    else
                    {
                        // The message box is queued on the dispatcher, but IsSaveEnable is
                        // restored at once, before the box appears.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                        IsSaveEnable = true;
                    }
                });
        }

        /// <summary>
        /// The body is empty; loading is driven by ViewLoadedCommand, not by MEF finishing the
        /// imports.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
