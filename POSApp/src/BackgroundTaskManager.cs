using System;

namespace POSApp
{
    /// <summary>
    /// Tells the top menu about on-demand orders pushed by the club: NewOrderStatusEvent's sender
    /// is true while new orders wait and false once they are refreshed.
    /// </summary>
    public class BackgroundTaskManager
    {
        private static readonly BackgroundTaskManager instance = new BackgroundTaskManager();

        public static BackgroundTaskManager Instance
        {
            get { return instance; }
        }

        public event EventHandler NewOrderStatusEvent;

        public void NewOnDemandOrders()
        {
            NewOrderStatusEvent?.Invoke(true, EventArgs.Empty);
        }

        public void RefreshOnDemandOrders()
        {
            NewOrderStatusEvent?.Invoke(false, EventArgs.Empty);
        }
    }
}
