/*
 * Shows a membership class sale dialog. The constructor builds a MembershipClassSaleViewModel from
 * the given sale, event aggregator and isAdd value, makes it the DataContext and gives it this
 * window. The close button records Cancel as Result before closing.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MembershipClassSalePopupView.xaml
    /// </summary>
    public partial class MembershipClassSalePopupView : Window
    {
        private MembershipClassSalePopup result;
        public POSApp.ViewModels.MembershipClassSaleViewModel vm;
        public MembershipClassSalePopup Result
        {
            get { return result; }
            // With a private setter, only this class can change Result, and in this code only
            // CloseBtn_Click does so, setting it to Cancel.
            private set { result = value; }
        }

        public MembershipClassSalePopupView(MembershipClassSale membership, IEventAggregator eventAggregator, string isAdd = null)
        {
            // This must run first so the XAML elements exist before the view model is bound to
            // them.
            InitializeComponent();
            vm = new POSApp.ViewModels.MembershipClassSaleViewModel(membership, eventAggregator,isAdd);
            this.DataContext = vm;
            vm.CurrentWindow = this;
        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Result is set before Close() so that code reading it after the dialog closes sees
            // Cancel.
            Result = MembershipClassSalePopup.Cancel;
            Close();
        }
    }
}
