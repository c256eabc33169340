/*
 * A tab-page view for one terminal location. Its constructor builds a TerminalViewModel from the
 * location's terminals, club id and location id, and sets the location title on it. Two buttons
 * open and close the add-terminal popup. A watermark text box accepts only input that leaves it as
 * an optionally signed integer.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Automation.Text;
using POSApp.Data.Repository;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TerminalManagementLocationsView.xaml
    /// </summary>
    public partial class TerminalManagementLocationsView : UserControl
    {
        List<Terminal> terminals;

        /// <summary>
        /// Does not call InitializeComponent, so named controls such as PopUpAddTerminal stay null
        /// on instances made this way.
        /// </summary>
        public TerminalManagementLocationsView()
        {
        }

        public TerminalManagementLocationsView(List<Terminal> terminals, int ClubId, int terminalLocationId, string title)
        {
            this.InitializeComponent();

            this.terminals = terminals;
            this.DataContext = new TerminalViewModel(terminals, ClubId, terminalLocationId);
            (this.DataContext as TerminalViewModel).LocationTitle = title;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PopUpAddTerminal.IsOpen = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            PopUpAddTerminal.IsOpen = false;
        }

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textbox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            // Builds the text as it would read after inserting the typed characters at the caret,
            // so the full result is checked rather than only the keystroke.
            var str = textbox.Text.Insert(textbox.SelectionStart, e.Text);
            // A lone "-" fails the regex, which needs at least one digit, so it is let through
            // here to allow a negative number to be started.
            if (str.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            // Any run of signs followed by one or more digits passes: "-12" and "+-3" are
            // accepted, while "1-2" or "12a" set Handled and block the input.
            var _regex = new Regex("^[+-]*[0-9]+$");
            e.Handled = !_regex.IsMatch(str);
        }
    }
}
