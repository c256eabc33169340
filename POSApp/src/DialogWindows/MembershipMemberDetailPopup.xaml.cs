/*
 * Displays one membership report record: the constructor wraps it in a
 * MembershipMemberDetailPopupViewModel set as DataContext, and the close button just closes the
 * window.
 */
using POSApp.Data.DataModels.Report;
using POSApp.ViewModels.Report;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MembershipMemberDetailPopup.xaml
    /// </summary>
    public partial class MembershipMemberDetailPopup : Window
    {
        public MembershipMemberDetailPopup(MembershipReportRecord memberRecord)
        {
            InitializeComponent();
            DataContext = new MembershipMemberDetailPopupViewModel(memberRecord);  
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
