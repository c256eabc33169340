using POSApp.Data.DataModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for RepeatBookingWindow.xaml
    /// </summary>
    [Export]
    public partial class RepeatBookingWindow : Window
    {
        private int teeBookingId = 0;
        private TeeBookingRepetitionRule teeBookingRepetitionRule = null;
    public RepeatBookingWindow()
        {
            // Builds the controls declared in the XAML markup, so it must run before any named
            // element of the window is used.
            InitializeComponent();
        }

        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so if the window was opened with ShowDialog,
            // that call returns false.
            Close();
        }
    }
}
