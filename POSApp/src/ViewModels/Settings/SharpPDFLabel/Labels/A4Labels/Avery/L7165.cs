/*
 * Sets an A4 page of eight labels, two across and four down, each 100 by 67. Margins of 13.1 top
 * and bottom leave no gap between rows.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L7165 : Label
    {
        public L7165()
        {
            _Width = 100.0;
            _Height = 67.0;
            _HorizontalGapWidth = 2.5;
            _VerticalGapHeight = 0;
            _PageMarginTop = 13.1;
            _PageMarginBottom = 13.1;
            _PageMarginLeft = 4.65;
            _PageMarginRight = 4.65;
            PageSize = Enums.PageSize.A4;
            LabelsPerRow = 2;
            LabelRowsPerPage = 4;
        }
    }
}
