/*
 * Loads the charity summary for the selected course's club between the base class's API start and
 * end dates.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Amounts collected for each charity in the date range.
    /// </summary>
    [Export(typeof(CharityReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CharityReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // Record is read with ?., so a reply without a record gives ShowRows null rather than
            // throwing inside the selector.
            CurrentDataLoadRequestHandle = POSDataAccess.GetCharitySummaryData(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, xx => ShowRows<CharitySummaryResponseBody>(xx, response => response.Record?.Records));
        }
    }
}
