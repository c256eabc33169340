using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using Microsoft.Web.WebView2.Core;

namespace POSApp.Views
{
    [Export]
    public partial class AccountingView : UserControl
    {
        [Import]
        public AccountingViewModel viewModel
        {
            get { return DataContext as AccountingViewModel; }
            set { DataContext = value; }
        }

        public AccountingView()
        {
            InitializeComponent();
            InitWebView();
        }

        /// <summary>
        /// This is async void and is started from the constructor, so failures are not observed by
        /// the caller. WebView2 data is stored under LocalApplicationData\EllaRex GMS\WebView2Data
        /// so that it is shared across runs.
        /// </summary>
        private async void InitWebView()
        {
            var userDataFolder = System.IO.Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            "EllaRex GMS", "WebView2Data");

            var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
            await webView.EnsureCoreWebView2Async(env);
        }
    }
}
