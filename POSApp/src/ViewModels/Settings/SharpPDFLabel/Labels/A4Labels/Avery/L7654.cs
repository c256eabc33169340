/*
 * Sets an A4 page of 40 labels, four by ten, each 45.7 by 25.4. Across, 9.7 + 4 × 45.7 + 3 × 2.6 +
 * 9.7 = 210, the A4 width.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L7654 : Label
    {
        public L7654()
        {
            _Width = 45.7;
            _Height = 25.4;
            _HorizontalGapWidth = 2.6;
            _VerticalGapHeight = 0;
            _PageMarginTop = 21.4;
            _PageMarginBottom = 21.4;
            _PageMarginLeft = 9.7;
            _PageMarginRight = 9.7;
            PageSize = Enums.PageSize.A4;
            LabelsPerRow = 4;
            LabelRowsPerPage = 10;
        }
    }
}
