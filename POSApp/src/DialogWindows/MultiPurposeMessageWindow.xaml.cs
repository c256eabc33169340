/*
 * Shows a message dialog whose text and buttons come from a MultiPurposeMessageWindowViewModel
 * built in the constructor from the title and details. Callers add buttons through AddAction,
 * which forwards to that view model.
 */
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MultiPurposeMessageWindow.xaml
    /// </summary>
    public partial class MultiPurposeMessageWindow : Window
    {
        public MultiPurposeMessageWindowAction SelectedAction;

        [Import]
        public MultiPurposeMessageWindowViewModel viewModel
        {
            // The view model is held only as the DataContext, so this getter returns null whenever
            // DataContext holds an object of another type.
            get { return this.DataContext as MultiPurposeMessageWindowViewModel; }
            set { this.DataContext = value; }
        }


        public MultiPurposeMessageWindow(string title, string details)
        {
            InitializeComponent();
            this.viewModel= new MultiPurposeMessageWindowViewModel(this, title, details);
   
        }

        public void AddAction(string title, int resultCode, Color backgroundColor, Color foregroundColor)
        {
            // Relies on the constructor having already put a view model in DataContext.
            this.viewModel.AddAction(title, resultCode, backgroundColor, foregroundColor);

        }


    }
}
