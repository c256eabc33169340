/*
 * Numbers the departments, with All as 0 ahead of Proshop, Golf and Kitchen.
 */
namespace POSApp.ViewModels.Settings
{
    public enum DepartmentsEnum
    {
        All = 0,
        Proshop = 1,
        Golf = 2,
        Kitchen = 3,
    }
}
