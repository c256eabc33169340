/*
 * Loads the locker assignment report for the selected course through the grid base class.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Lockers assigned to the course's customers, filtered by the search text.
    /// </summary>
    [Export(typeof(LockersAssignedReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LockersAssignedReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The search text, sort, paging and order values held by DataGridViewModelBase go into
            // the request, and each reply's Record is handed to ShowRows.
            CurrentDataLoadRequestHandle = POSDataAccess.GetLockerAssignedReport(APISearchText, ApplicationData.Instance.SelectedCourse.ID, Sorting, isPaged, pageToLoad, pageSize, Order, xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
