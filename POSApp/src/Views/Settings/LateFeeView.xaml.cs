/*
 * Hosts the late fee settings screen; MEF creates the control and injects a LateFeeViewViewModel,
 * which is stored as the DataContext that the XAML bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings;

/// <summary>
/// Interaction logic for Late Fee 
/// </summary>
[Export]
public partial class LateFeeView : UserControl
{
    public LateFeeView()
    {
        InitializeComponent();
    }

    [Import]
	public LateFeeViewViewModel viewModel
    {
        get { return DataContext as LateFeeViewViewModel; }
        set { DataContext = value; }
    }
}
