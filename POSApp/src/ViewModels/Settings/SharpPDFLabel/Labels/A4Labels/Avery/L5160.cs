/*
 * Defines L5160, a Letter page of 30 labels, three across and ten down. Further label classes
 * derive from it with empty constructors, so each gets exactly the L5160 sizes, margins and
 * counts, set by the base constructor.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery
{
    public class L5160 : Label
    {
        /// <summary>
        /// Sizes are in millimetres and there is no vertical gap, so the rows fill the page: 12.7 +
        /// 10 × 25.4 + 12.7 = 279.4, the Letter height.
        /// </summary>
        public L5160()
        {
            _Width = 66.675;
            _Height = 25.4;
            _HorizontalGapWidth = 3.556;
            _VerticalGapHeight = 0;
            _PageMarginTop = 12.7;
            _PageMarginBottom = 12.7;
            _PageMarginLeft = 5.58165;
            _PageMarginRight = 5.58165;
            PageSize = Enums.PageSize.Letter;
            LabelsPerRow = 3;
            LabelRowsPerPage = 10;
        }
    }

    /// <summary>
    /// A change to the L5160 constructor also changes this class and every following one.
    /// </summary>
    public class L5260 : L5160
    {
        public L5260()
        {
        }
    }

    public class L5520 : L5160
    {
        public L5520()
        {
        }
    }

    public class L5660 : L5160
    {
        public L5660()
        {
        }
    }

    public class L5810 : L5160
    {
        public L5810()
        {
        }
    }

    public class L5960 : L5160
    {
        public L5960()
        {
        }
    }

    public class L5970 : L5160
    {
        public L5970()
        {
        }
    }

    public class L5971 : L5160
    {
        public L5971()
        {
        }
    }

    public class L5972 : L5160
    {
        public L5972()
        {
        }
    }

    public class L5979 : L5160
    {
        public L5979()
        {
        }
    }

    public class L5980 : L5160
    {
        public L5980()
        {
        }
    }

    public class L8160 : L5160
    {
        public L8160()
        {
        }
    }

    public class L8460 : L5160
    {
        public L8460()
        {
        }
    }

    public class L8660 : L5160
    {
        public L8660()
        {
        }
    }

    public class L8810 : L5160
    {
        public L8810()
        {
        }
    }
}
