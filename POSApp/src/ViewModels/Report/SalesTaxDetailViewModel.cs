/*
 * Loads the sales tax grid using the club id and the base class's search text and date range, and
 * shows the reply's Record as the rows.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Sales tax collected in the date range, searchable by item.
    /// </summary>
    [Export(typeof(SalesTaxDetailViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SalesTaxDetailViewModel : DataGridViewModelBase
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The body's ClubId field takes its name from the property it is read from, and the
            // dates go out as FromDate and ToDate.
            CurrentDataLoadRequestHandle = POSDataAccess.GetSalesTaxDetailData(new { ApplicationData.Instance.SelectedCourse.Club.ClubId, SearchTerm = APISearchText, FromDate = APIStartDate, ToDate = APIEndDate },
                xx => ShowRows<ReportRowsResponseBody>(xx, response => response.Record));
        }
    }
}
