using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Printing;


namespace POSApp
{
    public partial class LoginViewModel
    {
        private void OpenCashDrawer()
        {
            POSApp.Events.OpenCashDrawer.OpenDrawer(PrinterConnections);
        }
        /// <summary>
        /// Both SignalR triggers send the same "Setting" update.
        /// </summary>
        private void TriggerSignalRUpdate(Setting data)
        {
            Service.UpdateDbGlobal(data, "Setting");
        }
        private void TriggerSignalRUpdateWorker(Setting data)
        {
            Service.UpdateDbGlobal(data, "Setting");
        }
    }
}
