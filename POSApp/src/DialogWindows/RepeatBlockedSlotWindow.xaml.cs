/*
 * Code-behind for a dialog window that loads its XAML and closes itself from a click handler; the
 * class is exported for MEF composition.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for RepeatBlockedSlotWindow.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public partial class RepeatBlockedSlotWindow : Window
    {
        public RepeatBlockedSlotWindow()
        {
            InitializeComponent();
        }

        private void ClosePopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
