/*
 * Pairs a hole number with a latitude and longitude kept as strings, plus a drag item type.
 */
namespace POSApp.Data.DataModels
{
    public class Hole
    {
        public int HoleNumber { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string DragItemType { get; set; }
    }
}
