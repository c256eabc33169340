// Stand-in for Microsoft.Reporting.WinForms.ReportServerCredentials: the credentials used for the report server.
using System.Net;

namespace Microsoft.Reporting.WinForms
{
    public class ReportServerCredentials
    {
        public ICredentials NetworkCredentials { get; set; }
    }
}
