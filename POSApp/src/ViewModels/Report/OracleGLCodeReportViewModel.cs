using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// GL code summary in the Oracle layout, for the course and date range.
    /// </summary>
    [Export(typeof(OracleGLCodeReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OracleGLCodeReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            CurrentDataLoadRequestHandle = POSDataAccess.GetOracleGLCodeSummaryData(new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate }, xx => ShowRows<OracleGLCodeSummaryResponseBody>(xx, response => response.Record));
        }
    }
}
