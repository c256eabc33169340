/*
 * Edits reservation resource types; MEF injects the view model as DataContext, and a preview-text
 * handler limits watermark text boxes to signed whole numbers.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using POSApp.ViewModels.Settings;


namespace POSApp.Views.Settings;

/// <summary>
/// Interaction logic for ReservationResourseTypeView.xaml
/// </summary>
[Export]
public partial class ReservationResourseTypeView : UserControl
{
    public ReservationResourseTypeView()
    {
        InitializeComponent();
    }

    [Import]
    public ReservationResourceTypeViewModel viewModel
    {
        get { return DataContext as ReservationResourceTypeViewModel; }
        set { DataContext = value; }
    }

    #region Numeric Validaion

    /// <summary>
    /// Tests the text as it would read after the keystroke: typing "5" after "-1" gives "-15",
    /// which passes, while "1a" is blocked; a lone "-" is let through on its own because the
    /// pattern needs a digit.
    /// </summary>
    private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {

        var wt = sender as WatermarkTextBox;
        var txt = wt.Text.Insert(wt.SelectionStart, e.Text);
        if (txt.Equals("-"))
        {
            e.Handled = false;
            return;
        }

        var regex = new Regex("^[+-]*[0-9]+$"); //regex that matches allowed text
        var PhoneNumber = txt;

        e.Handled = !regex.IsMatch(PhoneNumber);
    }

    #endregion
}
