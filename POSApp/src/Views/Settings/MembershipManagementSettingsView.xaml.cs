using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings;

/// <summary>
/// Membership settings view
/// </summary>
[Export]
public partial class MembershipManagementSettingsView : UserControl
{
    /// <summary>
    /// default constructor
    /// </summary>
    public MembershipManagementSettingsView()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// view model of the view
    /// </summary>
    [Import]
    public MembershipSettingsViewModel viewModel
    {
        get { return DataContext as MembershipSettingsViewModel; }
        set { DataContext = value; }
    }

    /// <summary>
    /// The text is checked as it would be after the keystroke lands at the caret, not just the
    /// typed character. For example, with "12" and the caret at 1, typing "a" tests "1a2" and is
    /// rejected.
    /// </summary>
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // A leading run of signs followed by at least one digit. "-5" passes, but a lone "-"
        // fails, so a negative value cannot be started here.
        var regex = new Regex("^[+-]*[0-9]+$"); //regex that matches allowed text
        var PhoneNumber = ((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text);

        e.Handled = !regex.IsMatch(PhoneNumber);
    }
}
