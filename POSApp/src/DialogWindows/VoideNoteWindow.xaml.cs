/*
 * Hosts a note dialog whose behaviour lives in a VodeNoteViewModel. The view model is created with
 * a reference to this window and held as its DataContext.
 */
using log4net;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Net.Mail;
using POSApp.Data.DataModels;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for VoideNoteWindow.xaml
    /// </summary>
    public partial class VoideNoteWindow : Window
    {


        public VoideNoteWindow()
        {
            InitializeComponent();
            // The window passes itself so that the view model can act on the dialog it belongs to.
            this.viewModel = new VodeNoteViewModel(this);
        }


        [Import]
        public VodeNoteViewModel viewModel
        {
            get { return this.DataContext as VodeNoteViewModel; }
            set { this.DataContext = value; }
        }
    }
}
