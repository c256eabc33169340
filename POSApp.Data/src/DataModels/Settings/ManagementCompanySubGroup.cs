/*
 * Pairs a subgroup's id with its name.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ManagementCompanySubGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
