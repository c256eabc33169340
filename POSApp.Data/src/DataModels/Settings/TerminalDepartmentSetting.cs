/*
 * Declares no members, so an instance carries no data at all.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TerminalDepartmentSetting
    {
    }
}
