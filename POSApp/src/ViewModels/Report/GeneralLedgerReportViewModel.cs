/*
 * Loads the general ledger summary for the selected course between the base class's API start and
 * end dates.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// General ledger summary of the course for the date range.
    /// </summary>
    [Export(typeof(GeneralLedgerReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GeneralLedgerReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // Each reply's Record becomes the grid rows through ShowRows, and the request handle
            // is kept in CurrentDataLoadRequestHandle.
            CurrentDataLoadRequestHandle = POSDataAccess.GetGeneralLedgerSummaryData(new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate }, xx => ShowRows<GeneralLedgerSummaryResponseBody>(xx, response => response.Record));
        }
    }
}
