/*
 * Add/edit popup for a lottery system. The constructor creates a LotterySystemAddEditViewModel
 * from the window, the LotterySystemInfo and the event aggregator, and installs it as the
 * DataContext before the XAML loads. Button handlers forward to the view model's commands: saving,
 * cancelling and deleting a lottery class type run through SaveCommand, CloseViewCommand and
 * DeleteCommand, while CloseBtn closes the window directly.
 */
using POSApp.Data;
using POSApp.Models;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Threading;
using POSApp.Data.DataModels;

using Microsoft.Practices.Prism.Events;
using log4net;
using log4net.Repository.Hierarchy;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for LotterySystemAddEditPopup.xaml
    /// </summary>
    [Export]
    public partial class LotterySystemAddEditPopup : Window
    {
        LotterySystemInfo lottery;
        
        public LotterySystemAddEditPopup(LotterySystemInfo lotterySystemInfo, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // This is done before InitializeComponent so the controls built from XAML inherit this
            // DataContext from the start.
            viewModel = new LotterySystemAddEditViewModel(this, lotterySystemInfo, eventAggregator);
            InitializeComponent();
        }
        #region Properties
        public IEventAggregator EventAggregator { get; set; }
        public string LabelContent { get; set; }        
        /// <summary>
        /// Backed by DataContext: the getter gives null if another object type is placed there, and
        /// a MEF container composing this instance may replace it through the import.
        /// </summary>
        [Import]
        public LotterySystemAddEditViewModel viewModel
        {
            get { return this.DataContext as LotterySystemAddEditViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        #region EventHandlers
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveCommand.Execute(null);
        }
        //Cancel button Click event
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CloseViewCommand.Execute(null);
        }
        /// <summary>
        /// Closes the Popup
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }       
        #endregion

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void WatermarkTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
        }

        private void RadTimePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void WatermarkTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Each delete button carries its lottery class type as CommandParameter. If the
            // parameter is another type, the cast yields null, and DeleteCommand receives that
            // null.
            LotteryClassType obj = ((sender as Button).CommandParameter) as LotteryClassType;
            viewModel.DeleteCommand.Execute(obj);
        }


    }
}
