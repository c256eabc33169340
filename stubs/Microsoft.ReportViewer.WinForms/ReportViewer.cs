// Stand-in for the Microsoft Report Viewer WinForms control (Microsoft.Reporting.WinForms.ReportViewer).
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// It has no report renderer and does not contact a report server: RefreshReport only shows, in the
    /// control, which report could not be displayed.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public ReportViewer()
        {
            Controls.Add(message);
        }

        public ProcessingMode ProcessingMode { get; set; }

        public ServerReport ServerReport { get; } = new ServerReport();

        public void RefreshReport()
        {
            message.Text = "The report " + ServerReport.ReportPath + " on " + ServerReport.ReportServerUrl
                + " (" + ServerReport.DescribeParameters() + ") cannot be shown: no report renderer is available in this build.";
        }
    }
}
