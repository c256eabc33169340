/*
 * Hosts the member resignation dialog. It uses the MemberResignationPopupViewModel supplied by the
 * caller as DataContext once InitializeComponent has loaded the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using POSApp.ViewModels;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for SetMemberResignationDatePopup.xaml
    /// </summary>
    public partial class SetMemberResignationPopup : Window
    {
        public SetMemberResignationPopup(MemberResignationPopupViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
