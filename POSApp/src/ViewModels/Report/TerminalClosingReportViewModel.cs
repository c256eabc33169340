/*
 * Loads the terminal closing grid for the selected club and the base class's date range. It shows
 * the Report list from the reply's Record, or null rows when Record is missing.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Day-end closings of the club's terminals in the date range (0 = all terminals).
    /// </summary>
    [Export(typeof(TerminalClosingReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TerminalClosingReportViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The terminal argument is fixed, so this class cannot narrow the grid to one
            // terminal.
            POSDataAccess.GetTerminalVarianceReportDayEnding(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, 0, xx => ShowRows<TerminalVarianceReportResponseBody>(xx, response => response.Record?.Report));
        }
    }
}
