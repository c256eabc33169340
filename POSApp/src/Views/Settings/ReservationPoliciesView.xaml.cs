/*
 * Shows reservation policies using its own ReservationPoliciesViewModel as DataContext rather than
 * an imported one, and scrolls sViewer to its end when a policy is added.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;

namespace POSApp.Views.Settings;

/// <summary>
/// Interaction logic for ReservationPoliciesView.xaml
/// </summary>
[Export]
public partial class ReservationPoliciesView : UserControl
{
    public ReservationPoliciesView()
    {
        InitializeComponent();
        this.DataContext = new ReservationPoliciesViewModel();
    }

    private void BtnAddPolicy_Click(object sender, RoutedEventArgs e)
    {
        sViewer.ScrollToBottom();
    }
}
