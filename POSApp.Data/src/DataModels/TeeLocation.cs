/*
 * Holds only a text description of the tee location.
 */
namespace POSApp.Data.DataModels
{
    public class TeeLocation
    {
        public string Description { get; set; }
    }
}
