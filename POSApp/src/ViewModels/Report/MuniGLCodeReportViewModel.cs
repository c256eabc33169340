using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// GL code summary in the municipal layout, for the course and date range.
    /// </summary>
    [Export(typeof(MuniGLCodeReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MuniGLCodeReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            CurrentDataLoadRequestHandle = POSDataAccess.GetMuniGLCodeSummaryData(new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate }, xx => ShowRows<MuniGLCodeSummaryResponseBody>(xx, response => response.Record));
        }
    }
}
