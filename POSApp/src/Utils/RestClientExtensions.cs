using System.Security.Cryptography.X509Certificates;
using RestSharp;

namespace POSApp.Utils
{
    public static class RestClientExtensions
    {
        /// <summary>
        /// Hands the client the certificates of the current user's personal store, so a server
        /// that asks for a client certificate gets one.
        /// </summary>
        public static void ManageClientCertificates(this RestClient client)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                client.ClientCertificates = new X509CertificateCollection(store.Certificates);
            }
        }
    }
}
