/*
 * Provides a dialog window whose DataContext is a QuickGenerareViewModel. The parameterless
 * constructor serves composition: the viewModel property is marked Import, so an injected model
 * becomes the DataContext. The second constructor builds the view model itself from the league
 * schedule data and the event aggregator, then assigns the aggregator to it again. Reading
 * viewModel returns null whenever the DataContext holds another type.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using POSApp.Controls;
using POSApp.ViewModels;
using POSApp.Models;
using Telerik.Windows.Controls.Map;
using System.Windows.Resources;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels;
using POSApp.Common;


namespace POSApp.DialogWindows.SpecialEvent
{
    using POSApp.ViewModels.EventManager;
    using Xceed.Wpf.Toolkit;

    /// <summary>
    /// Interaction logic for QuickGenerateWindow.xaml
    /// </summary>
    [Export]
    public partial class QuickGenerateWindow : Window
    {
        /// <summary>
        /// Holds the aggregator passed to the schedule constructor; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private IEventAggregator eventAggregator;
        public event EventHandler AfterAdd;
        private EventAggregator EventAggregator;

        public QuickGenerateWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Get view model object from DataContext
        /// </summary>
        [Import]
        public QuickGenerareViewModel viewModel
        {
            get
            {
                return this.DataContext as QuickGenerareViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
       
        public QuickGenerateWindow(GolfLeagueScheduleData golfLeagueScheduleData,IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            this.eventAggregator = eventAggregator;
            // The window passes itself to the view model, along with null for the third argument,
            // and setting viewModel makes the model the DataContext.
            this.viewModel = new QuickGenerareViewModel(this, eventAggregator,null, golfLeagueScheduleData);
            this.viewModel.EventAggregator = this.eventAggregator;
            
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
