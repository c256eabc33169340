/*
 * Describes one row of a heat map split into front, middle and back sections, each its own class
 * holding a time and five column values. Every value is a plain string with no parsing or checks,
 * so the code that fills these objects decides the format.
 */
namespace POSApp.ViewModels
{
    public class StarterHeatMapTeeBookingData
    {
        public StarterFrontSlotDetails FrontSlotDetails { get; set; }
        public StarterMiddleSlotDetails MiddleSlotDetails { get; set; }
        public StarterBackSlotDetails BackSlotDetails { get; set; }
    }

    /// <summary>
    /// The section name is repeated in each property name, so the three section classes share no
    /// members and code that reads them must handle each one separately.
    /// </summary>
    public class StarterFrontSlotDetails
    {
        public string TimeFront { get; set; }
        public string col1Front { get; set; }
        public string col2Front { get; set; }
        public string col3Front { get; set; }
        public string col4Front { get; set; }
        public string col5Front { get; set; }
    }

    public class StarterMiddleSlotDetails
    {
        public string TimeMiddle { get; set; }
        public string col1Middle { get; set; }
        public string col2Middle { get; set; }
        public string col3Middle { get; set; }
        public string col4Middle { get; set; }
        public string col5Middle { get; set; }
    }

    public class StarterBackSlotDetails
    {
        public string TimeBack { get; set; }
        public string col1Back { get; set; }
        public string col2Back { get; set; }
        public string col3Back { get; set; }
        public string col4Back { get; set; }
        public string col5Back { get; set; }
    }
}
