/*
 * Shows a membership billing report in a window whose data comes from a
 * MembershipBillingReportPopupViewModel. That view model is built from the class type id, status
 * type, bill-till date and filter type passed to the constructor. The ViewModel property reads and
 * replaces it through DataContext and returns null if DataContext holds any other type.
 */
using log4net;
using POSApp.ViewModels.Report;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MembershipBillingReportPopup.xaml
    /// </summary>
    public partial class MembershipBillingReportPopup : Window
    {
        public MembershipBillingReportPopup(long classTypeId, string StatusType, DateTime _billTillDateFilter, string filterType)
        {
            InitializeComponent();
            DataContext = new MembershipBillingReportPopupViewModel(classTypeId, StatusType, _billTillDateFilter, filterType);
        }
        public MembershipBillingReportPopupViewModel ViewModel
        {
            get
            {
                return this.DataContext as MembershipBillingReportPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Scroll changes in the grid are received here and have no effect.
        /// </summary>
        private void ProductItemDG_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
