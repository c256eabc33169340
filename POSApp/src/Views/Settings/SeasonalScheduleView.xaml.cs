/*
 * Edits seasonal schedules. MEF injects EventAggregator and a SeasonalScheduleViewModel, which is
 * kept as DataContext, and watermark text boxes are filtered so they accept only signed whole
 * numbers.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using CheckComboBox = Xceed.Wpf.Toolkit.CheckComboBox;
using POSApp.Common;

namespace POSApp.Views.Settings;

/// <summary>
/// Interaction logic for SeasonalScheduleView.xaml
/// </summary>
[Export]
public partial class SeasonalScheduleView : UserControl, IPartImportsSatisfiedNotification
{
    [Import]
    public IEventAggregator EventAggregator { get; set; }
    public SeasonalScheduleView()
    {
        InitializeComponent();
    }


    [Import]
    public SeasonalScheduleViewModel viewModel
    {
        get { return DataContext as SeasonalScheduleViewModel; }
        set { DataContext = value; }
    }

    #region Numeric Validaion

    /// <summary>
    /// Validates the text as it would read after insertion at the caret: "12" with "3" typed at
    /// position 1 becomes "132" and passes. A lone "-" is allowed so a negative entry can begin.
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

        // Setting Handled to true drops the keystroke before it reaches the box.
        var regex = new Regex("^[+-]*[0-9]+$"); //regex that matches allowed text
        var PhoneNumber = txt;

        e.Handled = !regex.IsMatch(PhoneNumber);
    }

    private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
    {
    }

    #endregion

    public void OnImportsSatisfied()
    {

    }
}
