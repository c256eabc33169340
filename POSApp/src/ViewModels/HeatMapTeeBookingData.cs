/*
 * Holds three parallel slot records, front, middle and back, under one container. Each record has
 * a time string and five numbered positions, and each position has a col, a tag and a type string
 * that share its numeral. All values are plain strings: nothing is parsed, checked or computed
 * here. Properties left unset stay null.
 */
namespace POSApp.ViewModels
{
     /// <summary>
     /// Has no constructor, so the three slot objects are null until a caller assigns them, and
     /// readers must check or set each one before using its properties.
     /// </summary>
     public class HeatMapTeeBookingData
    {
        public FrontSlotDetails FrontSlotDetails { get; set; }
        public MiddleSlotDetails MiddleSlotDetails { get; set; }
        public BackSlotDetails BackSlotDetails { get; set; }
    }
    /// <summary>
    /// A time plus five col, tag and type strings for positions 1 to 5.
    /// </summary>
    public class FrontSlotDetails
    {
        public string TimeFront { get; set; }
        public string col1Front { get; set; }
        public string col2Front { get; set; }

        public string col3Front { get; set; }

        public string col4Front { get; set; }

        public string col5Front { get; set; }

        public string tag1Front { get; set; }
        public string tag2Front { get; set; }
        public string tag3Front { get; set; }
        public string tag4Front { get; set; }
        public string tag5Front { get; set; }

        public string type1Front { get; set; }
        public string type2Front { get; set; }
        public string type3Front { get; set; }
        public string type4Front { get; set; }
        public string type5Front { get; set; }
    }

    /// <summary>
    /// Same layout as FrontSlotDetails with a Middle suffix, so adding or removing a position has
    /// to be repeated in all three classes by hand.
    /// </summary>
    public class MiddleSlotDetails
    {
        public string TimeMiddle { get; set; }
        public string col1Middle { get; set; }
        public string col2Middle { get; set; }

        public string col3Middle { get; set; }

        public string col4Middle { get; set; }

        public string col5Middle { get; set; }

        public string tag1Middle { get; set; }
        public string tag2Middle { get; set; }
        public string tag3Middle { get; set; }
        public string tag4Middle { get; set; }
        public string tag5Middle { get; set; }

        public string type1Middle { get; set; }
        public string type2Middle { get; set; }
        public string type3Middle { get; set; }
        public string type4Middle { get; set; }
        public string type5Middle { get; set; }
    }

    /// <summary>
    /// Same layout again with a Back suffix, which keeps every property name distinct across the
    /// three classes.
    /// </summary>
    public class BackSlotDetails
    {
        public string TimeBack { get; set; }
        public string col1Back { get; set; }
        public string col2Back { get; set; }

        public string col3Back { get; set; }

        public string col4Back { get; set; }

        public string col5Back { get; set; }

        public string tag1Back { get; set; }
        public string tag2Back { get; set; }
        public string tag3Back { get; set; }
        public string tag4Back { get; set; }
        public string tag5Back { get; set; }

        public string type1Back { get; set; }
        public string type2Back { get; set; }
        public string type3Back { get; set; }
        public string type4Back { get; set; }
        public string type5Back { get; set; }
    }
}
