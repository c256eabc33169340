/*
 * Code-behind for an email pop-up window whose view model is built from a reservations view model
 * and a reference to the window itself. The view model becomes the DataContext before the XAML
 * loads. The rich text editor then gets a default font family and size when none is selected. The
 * close button closes the window, and touching the time picker launches the Windows touch
 * keyboard.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.ViewModels;
using System.Diagnostics;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ActivitySendEmailPopUpView
    /// </summary>
    [Export]
    public partial class ActivitySendEmailPopUpView
    {
        [Import]
        public ActivitySendEmailPopUpViewModel viewModel
        {
            get { return DataContext as ActivitySendEmailPopUpViewModel; }
            set
            {
                DataContext = value;
            }
        }

        public ActivitySendEmailPopUpView(ReservationsViewModel reservationsViewModel)
        {
            // Assigned before InitializeComponent so the DataContext is already in place when the
            // XAML's bindings are created.
            viewModel = new ActivitySendEmailPopUpViewModel(this, reservationsViewModel);
            InitializeComponent();

            // Only a combo with no selection (index -1) gets the default, and the indexer throws
            // if Items holds fewer than 64 entries; the text box font is set directly as well.
            if (this.richTextAboutCourse.FontFamilyCombo.SelectedIndex == -1)
            {
                this.richTextAboutCourse.FontFamilyCombo.SelectedValue = this.richTextAboutCourse.FontFamilyCombo.Items[63];
                this.richTextAboutCourse.TextBox.FontFamily = new FontFamily("Times New Roman");
            }

            if (this.richTextAboutCourse.FontSizeCombo.SelectedIndex == -1)
            {
                this.richTextAboutCourse.FontSizeCombo.SelectedValue = this.richTextAboutCourse.FontSizeCombo.Items[1];
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RadTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }
    }
}
