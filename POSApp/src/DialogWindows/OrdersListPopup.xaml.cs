/*
 * A window whose content binds to an OrdersListPopupViewModel and closes from its close button.
 * The paging fields totalpages and currentpage both start at 1.
 */
using log4net;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using POSApp.Config;
using POSApp.ViewModels;
using Rh.DateRange.Picker;
using RestSharp;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using WebSocket4Net;
using System.Windows.Media;
using System.ComponentModel.Composition;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using POSApp.Data.DataModels;
using POSApp.Common;
using POSApp.Data;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for OrdersListPopup.xaml
    /// </summary>
    [Export]
    public partial class OrdersListPopup : Window
    {
        private int totalpages = 1;
        private int currentpage = 1;
        public OrdersListPopup()
        {
            this.InitializeComponent();
            // Gives the window a working view model even when it is created without MEF
            // composition.
            this.DataContext = new OrdersListPopupViewModel();
        }
        /// <summary>
        /// When MEF fills this import after construction, the supplied view model replaces the one
        /// the constructor created, because both go through DataContext.
        /// </summary>
        [Import]
        public OrdersListPopupViewModel viewModel
        {
            get { return this.DataContext as OrdersListPopupViewModel; }
            set { this.DataContext = value; }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
