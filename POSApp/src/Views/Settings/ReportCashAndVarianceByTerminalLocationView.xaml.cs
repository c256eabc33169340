/*
 * Shows the cash and variance by terminal location report; MEF exports the control and imports a
 * TerminalVarianceReportViewModel into viewModel, which keeps it as the DataContext for the XAML
 * bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Settings;

/// <summary>
/// Cash and variance by terminal location report view
/// </summary>
[Export]
public partial class ReportCashAndVarianceByTerminalLocationView : UserControl
{
    public ReportCashAndVarianceByTerminalLocationView()
    {
        this.InitializeComponent();
    }

    [Import]
    public TerminalVarianceReportViewModel viewModel
    {
        get { return DataContext as TerminalVarianceReportViewModel; }
        set { this.DataContext = value; }
    }
}
