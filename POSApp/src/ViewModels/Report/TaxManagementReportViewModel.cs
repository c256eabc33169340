/*
 * Loads the tax management grid for the selected club and the base class's date range, and shows
 * the reply's Record as the rows.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Taxes collected by the club in the date range.
    /// </summary>
    [Export(typeof(TaxManagementReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TaxManagementReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The club id and dates are passed as separate arguments instead of a body; the
            // request handle is kept in CurrentDataLoadRequestHandle.
            CurrentDataLoadRequestHandle = POSDataAccess.GetTaxManagementReportData(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
