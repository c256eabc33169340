/*
 * Manages reservation rules. After MEF fills EventAggregator and vm, OnImportsSatisfied replaces
 * the DataContext with a view model built from that aggregator. Watermark boxes take only signed
 * whole numbers, and a check combo box writes the chosen class types into its row's
 * ReservationClassRuleInfo as comma-separated names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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
/// Interaction logic for ReservationRulesManagementView.xaml
/// </summary>
[Export]
public partial class ReservationRulesManagementView : UserControl, IPartImportsSatisfiedNotification

{
    [Import]
    public IEventAggregator EventAggregator { get; set; }
    public ReservationRulesManagementView()
    {
        InitializeComponent();
    }

    [Import]
    public ReservationRulesManagementViewModel vm
    {
        get { return DataContext as ReservationRulesManagementViewModel; }
        set { DataContext = value; }
    }

    #region Numeric Validaion

    /// <summary>
    /// Checks the text as it would read after the keystroke; a lone "-" passes so a negative number
    /// can be started, since the pattern needs a digit.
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

    /// <summary>
    /// MEF calls this once every import is set, so EventAggregator is ready here; this new instance
    /// replaces the one imported into vm, and vm then returns it.
    /// </summary>
    public void OnImportsSatisfied()
    {
        DataContext = new ReservationRulesManagementViewModel(EventAggregator);
    }

    /// <summary>
    /// Rebuilds the row's ClassTypes from the whole current selection on each change, skipping
    /// items that are not ClassType; selecting class types named A and B gives "A,B", and an empty
    /// selection sets it to empty.
    /// </summary>
    private void ComboBox_ClassTypesList(object sender, ItemSelectionChangedEventArgs e)
    {
        CheckComboBox cmbbox = sender as CheckComboBox;

        var list = cmbbox?.SelectedItemsOverride;
        var classTypes = (sender as FrameworkElement).DataContext as ReservationClassRuleInfo;

        if (classTypes != null && list != null && list.Count > 0)
        {
            var itms = new List<string>();

            foreach (var item in list)
            {
                if (item is ClassType cT)
                {
                    itms.Add(cT.ClassTypeName);
                }
            }

            classTypes.ClassTypes = String.Join(",", itms);
        } else if (classTypes != null)
        {
            classTypes.ClassTypes = string.Empty;
        }

    }
}
