/*
 * Hosts the sound payments settings tab; MEF exports the control and imports a
 * SoundPaymentsTabViewModel into viewModel, which keeps it as the DataContext for the XAML
 * bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using CheckComboBox = Xceed.Wpf.Toolkit.CheckComboBox;
using POSApp.Common;
using System.Media;

namespace POSApp.Views.Settings;

/// <summary>
/// Interaction logic for SoundPaymentsTabView.xaml
/// </summary>
[Export]
public partial class SoundPaymentsTabView : UserControl, IPartImportsSatisfiedNotification
{
    [Import]
    public SoundPaymentsTabViewModel viewModel
    {
        // Reads DataContext back through a type check, so it returns null if the DataContext was
        // replaced with another type.
        get { return DataContext as SoundPaymentsTabViewModel; }
        set { DataContext = value; }
    }


    public SoundPaymentsTabView()
    {
        InitializeComponent();
    }

    public void OnImportsSatisfied()
    {
    }
}
