/*
 * Sets an A4 page of 84 small labels, four by twenty-one, with 1.6 between rows. Down the page,
 * 15.9 + 21 × 11.1 + 20 × 1.6 + 15.9 = 296.9 mm.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L7656 : Label
    {
        public L7656()
        {
            _Width = 46.0;
            _Height = 11.1;
            _HorizontalGapWidth = 4.7;
            _VerticalGapHeight = 1.6;
            _PageMarginTop = 15.9;
            _PageMarginBottom = 15.9;
            _PageMarginLeft = 6.0;
            _PageMarginRight = 6.0;
            PageSize = Enums.PageSize.A4;
            LabelsPerRow = 4;
            LabelRowsPerPage = 21;
        }
    }
}
