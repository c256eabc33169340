using POSApp.ViewModels;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.OnDemand;
namespace POSApp.DialogWindows.Ondemand
{
    /// <summary>
    /// Interaction logic for RejectionReasonPopupView.xaml
    /// </summary>
    public partial class RejectionReasonPopupView : Window
    {
        object orderObject;
        /// <summary>
        /// The view model of the list that opened the popup: the reject runs there, and that list
        /// reloads once the server has answered.
        /// </summary>
        internal OnDemandViewModel viewModel;
        public RejectionReasonPopupView(object obj)
        {
            orderObject = obj;

            InitializeComponent();
        }

        private void AddRejectionReasonBtn_Click(object sender, RoutedEventArgs e)
        {
            string orderRejectionReason = RejectionReason.Text;
            (orderObject as OnDemandOrder).OnDemandRejectionReason = orderRejectionReason;
            // The reason is set on the order first so the reject command receives it.
            viewModel.OrderRejectCommand.Execute(orderObject);
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
