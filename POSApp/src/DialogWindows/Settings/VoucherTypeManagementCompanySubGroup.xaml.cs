/*
 * Popup listing company sub-groups for one voucher type. The constructor creates a
 * VoucherTypeManagementCompanySubGroupViewModel for the voucher type id and installs it as the
 * DataContext, and the close button shuts the window.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows.Settings
{
    public partial class VoucherTypeManagementCompanySubGroup : Window
    {
        /// <summary>
        /// Reads through DataContext, so it returns null if the DataContext holds any other type.
        /// </summary>
        [Import]
        public VoucherTypeManagementCompanySubGroupViewModel vm
        {
            get { return this.DataContext as VoucherTypeManagementCompanySubGroupViewModel; }
            set { this.DataContext = value; }
        }

        public VoucherTypeManagementCompanySubGroup(long voucherTypeId)
        {
            InitializeComponent();

            this.DataContext = new VoucherTypeManagementCompanySubGroupViewModel(voucherTypeId);
            VoucherTypeManagementCompanySubGroupViewModel voucherTypeManagementCompanySubGroupViewModel = new VoucherTypeManagementCompanySubGroupViewModel(voucherTypeId);
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
