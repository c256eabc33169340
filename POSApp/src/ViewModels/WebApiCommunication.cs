using System.Net.NetworkInformation;

namespace POSApp.ViewModels
{
    public static class WebApiCommunication
    {
        /// <summary>
        /// True when any network connection is up; it does not prove the POS API is reachable.
        /// </summary>
        public static bool CheckNetworkConnectivity()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
