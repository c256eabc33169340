/*
 * Loads the club's membership billing for a bill-till date and status, and keeps only the members
 * of one class type. The constructor stores the filters, starts with an empty collection and sends
 * the request at once. A status-1 reply is filtered by ClassTypeId and replaces the whole
 * collection through SetPropertyValue. Other replies that deserialize pass their message to
 * HandleResponseMessage.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// The members of one class type in the membership billing report, for the report's status
    /// and bill-till date.
    /// </summary>
    public class MembershipBillingReportPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Applied on the client after the reply arrives; the request does not carry it.
        /// </summary>
        public long ClassTypeId { get; set; }

        public string StatusType { get; set; }

        public DateTime BillTillDateFilter { get; set; }

        public string FilterType { get; set; }

        public ObservableCollection<MembershipReportRecord> MembershipReportRecords
        {
            get { return GetPropertyValue<ObservableCollection<MembershipReportRecord>>(); }
            set { SetPropertyValue(value); }
        }

        public MembershipBillingReportPopupViewModel(long classTypeId, string statusType, DateTime billTillDateFilter, string filterType)
        {
            ClassTypeId = classTypeId;
            StatusType = statusType;
            BillTillDateFilter = billTillDateFilter;
            FilterType = filterType;
            // An empty collection is in place before the reply, so bindings never see null.
            MembershipReportRecords = new ObservableCollection<MembershipReportRecord>();
            LoadRecords();
        }

        private void LoadRecords()
        {
            // The date goes as yyyy-MM-dd, so its time of day is dropped.
            POSDataAccess.GetMemberTypeBilling(ApplicationData.Instance.SelectedCourse.Club.ClubId, BillTillDateFilter.ToString("yyyy-MM-dd"), StatusType, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var result = JsonConvert.DeserializeObject<MembershiprReportRecordResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (result?.Status == 1 && result.Record != null)
                    {
                        // Reply rows with class types 4, 7 and 4 and a ClassTypeId of 4 yield two
                        // rows, set as one new collection.
                        MembershipReportRecords = new ObservableCollection<MembershipReportRecord>(result.Record.Where(r => r.ClassTypeId == ClassTypeId));
                    }
                    else if (result != null)
                    {
                        // A reply that deserializes to null produces neither rows nor a message.
                        HandleResponseMessage(result.Message);
                    }
                }));
            });
        }
    }
}
