/*
 * Hosts a dialog window whose bindings use the CancelMemberResignationPopupViewModel given by the
 * caller, which is set as DataContext right after InitializeComponent loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for CancelMemberResignationPopup.xaml
    /// </summary>
    public partial class CancelMemberResignationPopup : Window
    {
        public CancelMemberResignationPopup(CancelMemberResignationPopupViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
       
    }
}
