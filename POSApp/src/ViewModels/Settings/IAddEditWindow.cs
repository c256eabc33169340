/*
 * Declares the add/edit window contract for a CourseUser, with the window mode, closing and the
 * dialog result.
 */
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Settings
{
    public interface IAddEditWindow
    {
        CourseUser User { get; set; }
        WindowMode Mode { get; set; }
        void Close();
        bool? DialogResult { get; set; }
    }
}
