/*
 * A user control that lists the terminals passed to its constructor in an items control, under a
 * title given at construction.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using System.Timers;
using System.Windows.Markup;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TerminalAfterLogin.xaml
    /// </summary>
    [Export]
    public partial class TerminalAfterLogin : UserControl
    {
        public List<Terminal> TerminalCollection;

        public TerminalAfterLogin(List<Terminal> terminals,string title)
        {
            this.InitializeComponent();
            TerminalCollection = new List<Terminal>();
            // The caller's list replaces the empty one created just above, so the control and the
            // caller hold the same list instance.
            TerminalCollection = terminals;
            // List<T> raises no collection-change events, so items added to TerminalCollection
            // later are not shown unless ItemsSource is reset.
            terminalItemControl.ItemsSource = TerminalCollection; 
            txtTitle.Text = title; 
        }
    }
}
