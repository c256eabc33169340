namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L5162 : Label
    {
        /// <summary>
        /// Two labels per row and seven rows give 14 labels per page. The eight classes below reuse
        /// this layout unchanged. Like L5160 it uses a Letter page: 22.352 + 7 × 33.782 + 20.32 fit
        /// its 279.4 mm height.
        /// </summary>
        public L5162()
        {
            _Width = 101.6;
            _Height = 33.782;
            _HorizontalGapWidth = 3.96875;
            _VerticalGapHeight = 0;
            _PageMarginTop = 22.352;
            _PageMarginBottom = 20.32;
            _PageMarginLeft = 3.8735;
            _PageMarginRight = 3.8735;
            PageSize = Enums.PageSize.Letter;
            LabelsPerRow = 2;
            LabelRowsPerPage = 7;
        }
    }

    /// <summary>
    /// Adds nothing. The base constructor sets every size, margin and count.
    /// </summary>
    public class L5262 : L5162
    {
        public L5262()
        {
        }
    }

    public class L5522 : L5162
    {
        public L5522()
        {
        }
    }

    public class L5962 : L5162
    {
        public L5962()
        {
        }
    }

    public class L8162 : L5162
    {
        public L8162()
        {
        }
    }

    public class L8252 : L5162
    {
        public L8252()
        {
        }
    }

    public class L8462 : L5162
    {
        public L8462()
        {
        }
    }

    public class L8662 : L5162
    {
        public L8662()
        {
        }
    }
}
