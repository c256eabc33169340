/*
 * Holds one SystemData in a static property, created before first use and replaceable by any
 * caller.
 */
namespace POSApp.Data.DataModels
{
    public class BaseModel
    {
        public static SystemData SystemData { get; set; } = new SystemData();
    }
}
