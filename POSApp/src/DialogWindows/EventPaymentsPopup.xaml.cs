using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// The earlier event payment popup; the golf league screen only closes it when a payment
    /// window opens in its place.
    /// </summary>
    public partial class EventPaymentsPopup : Window
    {
        public EventPaymentsPopup()
        {
            InitializeComponent();
        }
    }
}
