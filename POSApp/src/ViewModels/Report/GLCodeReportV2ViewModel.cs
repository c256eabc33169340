using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// The GL code summary of the second version of the endpoint, grouped like the first.
    /// </summary>
    [Export(typeof(GLCodeReportV2ViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GLCodeReportV2ViewModel : GLCodeReportViewModel
    {
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            CurrentDataLoadRequestHandle = POSDataAccess.GetGLCodeSummaryDataV2(new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate, APIGroupBy },
                xx => ShowRows<GLCodeSummaryResponseBody>(xx, response => response.Record));
        }

        /// <summary>
        /// Fills the range with an HTML colour ("#000099") and sets its font colour; bold is only
        /// ever switched on.
        /// </summary>
        public static void FormattingExcelCells(Microsoft.Office.Interop.Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool)
            {
                range.Font.Bold = IsFontbool;
            }
        }
    }
}
