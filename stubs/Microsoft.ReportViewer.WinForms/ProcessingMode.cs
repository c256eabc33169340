// Stand-in for Microsoft.Reporting.WinForms.ProcessingMode: where a report is processed.
namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// The app only uses Remote, a report server.
    /// </summary>
    public enum ProcessingMode
    {
        Remote,
    }
}
