/*
 * Range product described by a number of play minutes and a play mode string.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class InRangeProduct
    {
        public int Minutes { get; set; }
        public string PlayMode { get; set; }
    }
}
