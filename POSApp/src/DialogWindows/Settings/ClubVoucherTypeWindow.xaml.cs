using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// The voucher types and punch card types one role may use, each switched on or off.
    /// </summary>
    public partial class ClubVoucherTypeWindow : Window
    {
        public ClubVoucherTypeWindow(RoleResponse selectedUserRoles, IEventAggregator eventAggregator)
        {
            DataContext = new RoleClubVoucherTypeViewModel(selectedUserRoles, eventAggregator);
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
