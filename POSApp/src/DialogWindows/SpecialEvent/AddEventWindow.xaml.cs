/*
 * Dialog window whose controls come from its XAML markup; its only behavior is closing itself when
 * the close button's click handler runs.
 */
using System.Collections.Concurrent;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using RestSharp;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for AddEventWindow.xaml
    /// </summary>
    public partial class AddEventWindow : Window
    {
        #region Constructors
  
        public AddEventWindow(){
            // Builds the controls declared in the markup, so it must run before any of them is
            // used.
            InitializeComponent();
        }

        #endregion Constructors

        #region Events
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion Events
    }
}
