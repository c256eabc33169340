/*
 * Sets an A4 page of 21 labels, three by seven, each 63.5 by 38.1. Down the page, 15.1 + 7 × 38.1
 * + 15.1 = 296.9 of A4's 297 mm.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L7160 : Label
    {
        public L7160()
        {
            _Width = 63.5;
            _Height = 38.1;
            _HorizontalGapWidth = 2.5;
            _VerticalGapHeight = 0;
            _PageMarginTop = 15.1;
            _PageMarginBottom = 15.1;
            _PageMarginLeft = 7.2;
            _PageMarginRight = 7.2;
            PageSize = Enums.PageSize.A4;
            LabelsPerRow = 3;
            LabelRowsPerPage = 7;
        }
    }
}
