/*
 * Holds an int id with a string key and value.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DepartmentSettingInfo
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
