/*
 * Code-behind for an email pop-up built on a ReserveTeeViewModel. The view model also receives
 * this window and becomes the DataContext before the XAML loads. The rich text editor then gets a
 * default font family and size when none is selected. The close button closes the window, and
 * touching the time picker launches the Windows touch keyboard when its program is present.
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
    /// Interaction logic for SendEmailPopUpView
    /// </summary>
    [Export]
    public partial class SendEmailPopUpView
    {
        [Import]
        public SendEmailPopUpViewModel viewModel
        {
            get { return DataContext as SendEmailPopUpViewModel; }
            set
            {
                DataContext = value;
            }
        }

        public SendEmailPopUpView(ReserveTeeViewModel reserveTeeViewModel)
        {
            // Set ahead of InitializeComponent so the XAML bindings find the DataContext in place.
            viewModel = new SendEmailPopUpViewModel(this, reserveTeeViewModel);
            InitializeComponent();

            // Only a combo with no selection (index -1) gets the default, and the indexer throws
            // if Items holds fewer than 64 entries; the text box font is set directly too.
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
            // Starts this fixed path on every touch-enter, which shows the keyboard again once it
            // was closed. Nothing is started where the file is missing.
            string tabTipPath = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";
            if (System.IO.File.Exists(tabTipPath))
            {
                Process.Start(tabTipPath);
            }
        }
    }
}
