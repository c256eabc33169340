/*
 * Holds a report server user name, password and domain and hands them out as network credentials.
 */
using System.Net;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// The report server's sign-in, as the report viewer's network credentials.
    /// </summary>
    public class CustomReportCredentials
    {
        private readonly string userName;
        private readonly string password;
        private readonly string domain;

        public CustomReportCredentials(string userName, string password, string domain)
        {
            this.userName = userName;
            this.password = password;
            this.domain = domain;
        }

        public ICredentials NetworkCredentials
        {
            // Each read builds a fresh NetworkCredential from the three readonly fields, so every
            // call yields equal credentials.
            get { return new NetworkCredential(userName, password, domain); }
        }
    }
}
