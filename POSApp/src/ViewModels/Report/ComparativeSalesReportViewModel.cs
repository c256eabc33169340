using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Department sales of one date range beside those of a second range.
    /// </summary>
    [Export(typeof(ComparativeSalesReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ComparativeSalesReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // Two ranges are sent: FromDate/ToDate for the first and FromDate2/ToDate2 for the
            // comparison. The club and search text go with them, and rows come straight from
            // Record.
            CurrentDataLoadRequestHandle = POSDataAccess.ComparativeSalesDetailByDepartment(new { ApplicationData.Instance.SelectedCourse.Club.ClubId, SearchTerm = APISearchText, FromDate = APIStartDate, ToDate = APIEndDate, FromDate2 = APIStartDate2, ToDate2 = APIEndDate2 },
                xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
