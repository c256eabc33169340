// Stand-in for Microsoft.Reporting.WinForms.ServerReport: which report on which report server.
using System;
using System.Collections.Generic;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Holds the report's location, credentials and parameters; nothing here contacts the server.
    /// </summary>
    public class ServerReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public Uri ReportServerUrl { get; set; }

        public string ReportPath { get; set; }

        public ReportServerCredentials ReportServerCredentials { get; } = new ReportServerCredentials();

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                this.parameters.RemoveAll(p => p.Name == parameter.Name);
                this.parameters.Add(parameter);
            }
        }

        internal string DescribeParameters()
        {
            return string.Join(", ", parameters.ConvertAll(p => p.Name + "=" + p.Value));
        }
    }
}
