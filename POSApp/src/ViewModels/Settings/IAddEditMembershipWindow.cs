/*
 * Declares the membership add/edit window contract for the Settings namespace, with the same
 * members as the one in Members.
 */
using POSApp.Data.DataModels.Settings;
using System.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    public interface IAddEditMembershipWindow
    {
        Membership Membership { get; set; }
        WindowMode Mode { get; set; }
        void Close();
        bool? DialogResult { get; set; }
    }
}
