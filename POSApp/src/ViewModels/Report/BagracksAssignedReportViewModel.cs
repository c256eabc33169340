/*
 * Loads the bag-rack assignment report for the selected course through the grid base class.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Bag racks assigned to the course's customers, filtered by the search text.
    /// </summary>
    [Export(typeof(BagracksAssignedReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BagracksAssignedReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The search text, sort, paging and order values kept by DataGridViewModelBase go into
            // the request, and each reply's Record is handed to ShowRows.
            CurrentDataLoadRequestHandle = POSDataAccess.GetBagRackAssignedReport(APISearchText, ApplicationData.Instance.SelectedCourse.ID, Sorting, isPaged, pageToLoad, pageSize, Order, xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
