using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Reconciliation of the club's corporate sales in the date range.
    /// </summary>
    [Export(typeof(CorporateReconciliationReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CorporateReconciliationReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // This report is filtered only by club and the date range, with no search text. Rows
            // come straight from Record.
            CurrentDataLoadRequestHandle = POSDataAccess.GetCorporateReconciliationReport(new { ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate }, xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
