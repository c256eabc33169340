/*
 * A window whose DataContext is a new OnlineMeetingRoomViewModel, created in the constructor and
 * replaceable through the imported viewModel property; its close button closes the window.
 */
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.OnDemand;
using POSApp.Helpers;
using POSApp.Services;

namespace POSApp.Views
{
    [Export]
    public partial class OnlineMeetingRoom : Window
    {
        [Import]
        public ViewModels.OnlineMeetingRoomViewModel viewModel
        {
            get { return this.DataContext as ViewModels.OnlineMeetingRoomViewModel; }
            // Like the constructor's assignment, an import replaces the DataContext that the
            // bindings read.
            set { this.DataContext = value; }
        }

        public OnlineMeetingRoom()
        {
            InitializeComponent();
            viewModel = new ViewModels.OnlineMeetingRoomViewModel();
        }

        private void CloseOnlineMeetingRoomPopupWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
