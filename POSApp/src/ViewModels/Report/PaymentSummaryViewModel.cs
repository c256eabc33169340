/*
 * Loads the payment summary for the selected course's club, filtered by the search text, between
 * the base class's API start and end dates.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Payments taken at the club in the date range, by payment type.
    /// </summary>
    [Export(typeof(PaymentSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentSummaryViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The anonymous object's member names become the request's field names, and each
            // reply's Record is handed to ShowRows.
            CurrentDataLoadRequestHandle = POSDataAccess.GetPaymentSummaryData(new { ApplicationData.Instance.SelectedCourse.Club.ClubId, SearchTerm = APISearchText, FromDate = APIStartDate, ToDate = APIEndDate },
                xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
