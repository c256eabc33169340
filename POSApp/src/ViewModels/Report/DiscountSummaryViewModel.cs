using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Discounts given at the course in the date range.
    /// </summary>
    [Export(typeof(DiscountSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DiscountSummaryViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // This report is filtered by the selected course's ID rather than the club. Rows come
            // straight from Record.
            CurrentDataLoadRequestHandle = POSDataAccess.GetDiscountSummaryData(new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate }, xx => ShowRows<DiscountSummaryResponseBody>(xx, response => response.Record));
        }
    }
}
