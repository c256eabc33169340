/*
 * One classification with a nullable ID and a name.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartOfAccountClassifications
    {
        public long? Id { get; set; }
        public string Name { get; set; }
    }
}
