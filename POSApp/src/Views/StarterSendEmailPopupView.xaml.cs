/*
 * Popup window whose DataContext is a StarterSendEmailPopUpViewModel built from this window and
 * the given StarterViewModel. After the XAML loads, the rich text editor gets a default font and
 * size when nothing is selected.
 */
using POSApp.DialogWindows;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.Contracts;
using System.Diagnostics;

namespace POSApp.Views
{
    public partial class StarterSendEmailPopUpView : Window
    {
        [Import]
        public StarterSendEmailPopUpViewModel viewModel
        {
            get { return DataContext as StarterSendEmailPopUpViewModel; }
            set
            {
                DataContext = value;
            }
        }
        public StarterSendEmailPopUpView(StarterViewModel starterViewModel)
        {

            // The view model is attached before InitializeComponent, so bindings created while the
            // XAML loads already find it.
            viewModel = new StarterSendEmailPopUpViewModel(this,starterViewModel);
            this.InitializeComponent();
            // A SelectedIndex of -1 means no font is chosen. The fallback selects entry 63 and
            // gives the text box the Times New Roman family directly.
            if (richTextAboutCourse.FontFamilyCombo.SelectedIndex ==-1)
            {
                richTextAboutCourse.FontFamilyCombo.SelectedValue = richTextAboutCourse.FontFamilyCombo.Items[63];//Times New Roman."
                richTextAboutCourse.TextBox.FontFamily = new System.Windows.Media.FontFamily("Times New Roman");
            }
            if (richTextAboutCourse.FontSizeCombo.SelectedIndex == -1)
            {
                // Same fallback for size: the second entry of the size list is selected.
                richTextAboutCourse.FontSizeCombo.SelectedValue = richTextAboutCourse.FontSizeCombo.Items[1];
            }

        }
        #region Handle Close button

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        

        #endregion

        private void RadTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {

            // Starts the touch keyboard from its fixed install path each time a touch enters the
            // picker.
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }
    }
}
