namespace POSApp.ViewModels.Settings.SharpPDFLabel
{
    /// <summary>
    /// Sheet layout of one label stock: label size, gaps and page margins in millimetres, the
    /// page size and how many labels fit across and down a page. Each stock sets these in its
    /// constructor.
    /// </summary>
    public abstract class Label
    {
        public double _Width;

        /// <summary>
        /// The label width in points (1/72 inch), as the PDF layout measures it.
        /// </summary>
        public float Width
        {
            get { return (float)(_Width * 72 / 25.4); }
        }
        public double _Height;
        public double _HorizontalGapWidth;
        public double _VerticalGapHeight;
        public double _PageMarginTop;
        public double _PageMarginBottom;
        public double _PageMarginLeft;
        public double _PageMarginRight;
        public Enums.PageSize PageSize;
        public int LabelsPerRow;
        public int LabelRowsPerPage;
    }
}
