/*
 * Saves four membership billing settings, each through its own command and its own POSDataAccess
 * call. Every command builds an anonymous body from the current club id plus the one bound
 * property it saves, so the other values are not sent with it. All four replies go through
 * OnSaved, which logs out on Unauthorized and otherwise alerts the message that FetchResponse
 * returns, under an operation label naming the setting. Nothing here loads the stored values, so
 * the bound properties start as null or false.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The club's membership billing settings: the day monthly and annual recurring charges
    /// run, and whether memberships may be charged to account. Each save sends its own setting.
    /// </summary>
    [Export(typeof(MembershipSettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipSettingsViewModel : ViewModelBase
    {
        public ICommand SaveRecurringBillingChargeSettingsCommand { get; set; }
        public ICommand SaveAnnualRecurringBillingSettingsCommand { get; set; }
        public ICommand SaveAnnualRecurringBillingChargeSettingsCommand { get; set; }
        public ICommand SaveChargeAccountSettingCommand { get; set; }

        private int? recurringBillingChargeDay;
        /// <summary>
        /// Null when the box is empty; the null is sent as it is, and the day gets no range check
        /// here.
        /// </summary>
        public int? RecurringBillingChargeDay
        {
            get { return recurringBillingChargeDay; }
            set { recurringBillingChargeDay = value; RaisePropertyChanged("RecurringBillingChargeDay"); }
        }

        private int? annualRecurringBillingDay;
        public int? AnnualRecurringBillingDay
        {
            get { return annualRecurringBillingDay; }
            set { annualRecurringBillingDay = value; RaisePropertyChanged("AnnualRecurringBillingDay"); }
        }

        private int? annualRecurringBillingChargeDay;
        public int? AnnualRecurringBillingChargeDay
        {
            get { return annualRecurringBillingChargeDay; }
            set { annualRecurringBillingChargeDay = value; RaisePropertyChanged("AnnualRecurringBillingChargeDay"); }
        }

        private bool isChargeAccountEnabled;
        public bool IsChargeAccountEnabled
        {
            get { return isChargeAccountEnabled; }
            set { isChargeAccountEnabled = value; RaisePropertyChanged("IsChargeAccountEnabled"); }
        }

        [ImportingConstructor]
        public MembershipSettingsViewModel()
        {
            // The anonymous member names become the body's property names: ClubId and
            // RecurringBillingChargeDay here, and likewise in the three commands below.
            SaveRecurringBillingChargeSettingsCommand = new DelegateCommand(() =>
                POSDataAccess.MembershipRecurringBillingchargesettings(new { ClubId = ClubId, RecurringBillingChargeDay }, x => OnSaved(x, "Membership Recurring Billing Charge Settings")));
            SaveAnnualRecurringBillingSettingsCommand = new DelegateCommand(() =>
                POSDataAccess.MembershipAnnualRecurringBillingSettings(new { ClubId = ClubId, AnnualRecurringBillingDay }, x => OnSaved(x, "Membership Annual Recurring Billing Settings")));
            SaveAnnualRecurringBillingChargeSettingsCommand = new DelegateCommand(() =>
                POSDataAccess.MembershipAnnualRecurringBillingChargeSettings(new { ClubId = ClubId, AnnualRecurringBillingChargeDay }, x => OnSaved(x, "Membership Annual Recurring Billing Charge Settings")));
            SaveChargeAccountSettingCommand = new DelegateCommand(() =>
                POSDataAccess.UpdateMembershipChargeAccountSetting(new { ClubId = ClubId, IsChargeAccountEnabled }, x => OnSaved(x, "Membership Charge Account Setting")));
        }

        /// <summary>
        /// Read on each save, so a save after switching course uses the course selected at that
        /// moment. SelectedCourse and its Club must not be null.
        /// </summary>
        private long ClubId
        {
            get { return ApplicationData.Instance.SelectedCourse.Club.ClubId; }
        }

        /// <summary>
        /// A null result from FetchResponse shows no alert.
        /// </summary>
        private void OnSaved(IRestResponse x, string operation)
        {
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            var response = x.FetchResponse<BaseResponseBody>(operation);
            if (response != null)
            {
                AlertManager.ShowAlert(response.Message);
            }
        }
    }
}
