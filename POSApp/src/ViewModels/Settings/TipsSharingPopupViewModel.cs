/*
 * Holds the tip figures of one course user for the current day and loads their total as soon as
 * the object is built. The constructor sets the period from today to tomorrow in yyyy-MM-dd form,
 * creates empty collections and calls LoadTotalTips. LoadTotalTips requests the user's tip records
 * for the selected club and that period and sums their amounts. The sum is written to TotalTips on
 * the UI dispatcher. A null user, an unauthorized reply, a non-OK status or an empty body leaves
 * TotalTips at its initial zero.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Tips of one employee (AdminUser1) for the day: what was shared, the ledger, the cash tips,
    /// and the total that a share is taken from.
    /// </summary>
    [Export(typeof(TipsSharingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TipsSharingPopupViewModel : ViewModelBase
    {
        public IEventAggregator EventAggregator { get; set; }

        public CourseUser AdminUser1 { get; set; }

        /// <summary>
        /// Start and end of the period in the API's date format; the end is exclusive.
        /// </summary>
        public string APIStartDate { get; set; }
        public string APIEndDate { get; set; }

        private ObservableCollection<TipSharing> tipsSharingData;
        public ObservableCollection<TipSharing> TipsSharingData
        {
            get { return tipsSharingData; }
            set { tipsSharingData = value; RaisePropertyChanged("TipsSharingData"); }
        }

        private ObservableCollection<dynamic> dataSource;
        public ObservableCollection<dynamic> DataSource
        {
            get { return dataSource; }
            set { dataSource = value; RaisePropertyChanged("DataSource"); }
        }

        private decimal? amount;
        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; RaisePropertyChanged("Amount"); }
        }

        private decimal totalTips;
        public decimal TotalTips
        {
            get { return totalTips; }
            set { totalTips = value; RaisePropertyChanged("TotalTips"); }
        }

        public TipsSharingPopupViewModel(CourseUser courseUser, IEventAggregator eventAggregator)
        {
            this.AdminUser1 = courseUser;
            this.EventAggregator = eventAggregator;
            // Both ends come from DateTime.Today, so the window is one day: built on day D, the
            // start is D and the exclusive end is D plus one.
            this.APIStartDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.APIEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            this.TipsSharingData = new ObservableCollection<TipSharing>();
            this.DataSource = new ObservableCollection<dynamic>();
            // The load starts inside the constructor, so the total arrives after construction and
            // the view learns of it only through the TotalTips change notification.
            LoadTotalTips();
        }

        /// <summary>
        /// Sums the Amount of the employee's tip records of the period into TotalTips.
        /// </summary>
        private void LoadTotalTips()
        {
            if (AdminUser1 == null)
            {
                return;
            }
            POSDataAccess.GetAdminUserTipsData(ApplicationData.Instance.SelectedCourse.Club.ClubId, AdminUser1.ID, APIStartDate, APIEndDate, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                {
                    return;
                }
                decimal total = 0;
                // The body is read as a JSON object whose Record array holds the tip rows; a
                // missing Record, or one that is not an array, gives a total of 0.
                var records = JObject.Parse(response.Content)["Record"] as JArray;
                if (records != null)
                {
                    foreach (var record in records)
                    {
                        // Rows with a missing or null Amount count as 0: amounts 10.50, null and
                        // 4.25 give 14.75.
                        total += record.Value<decimal?>("Amount") ?? 0;
                    }
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalTips = total;
                }));
            });
        }
        
        /// <summary>
        /// Exposes the base class's unauthorized logout to callers outside this class.
        /// </summary>
        public void OnUnAuthorizedAccess()
        {
            LogoutonUnAuthorizedAccess();
        }
    }
}
