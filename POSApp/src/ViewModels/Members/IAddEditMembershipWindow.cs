/*
 * Declares what a membership add/edit window exposes: the membership being edited, the window
 * mode, a way to close it and a nullable dialog result.
 */
using POSApp.Data.DataModels.Settings;
using System.Windows.Controls;
using POSApp.ViewModels.Members;
using POSApp.ViewModels.Settings;
using POSApp.Views.Settings;
using POSApp.Data;
using System.Windows;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// A same-named interface also exists in the Settings namespace, and the two are separate
    /// types.
    /// </summary>
    public interface IAddEditMembershipWindow
    {
        Membership Membership { get; set; }
        WindowMode Mode { get; set; }
        void Close();
        bool? DialogResult { get; set; }
    }
}
