/*
 * Popup window that hosts a WebView2 browser at a URL given by the caller, with its own header for
 * dragging, minimizing, maximizing and closing. The constructor sizes and places the window and
 * leaves browser setup to Loaded, which shows a busy indicator until navigation completes.
 * Maximize fills the screen work area by hand, keeping saved bounds for restore. OnStateChanged
 * keeps the button icon in step when Windows itself changes the state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using POSApp.Services;

namespace POSApp.DialogWindows.AIChat
{
    public partial class AIReportsPopup : Window
    {
        private readonly string _angularUrl;

        private double _originalWidth;
        private double _originalHeight;
        private double _originalTop;
        private double _originalLeft;
        private bool _isMaximized = false;

        public AIReportsPopup(string angularUrl)
        {
            InitializeComponent();
            _angularUrl = angularUrl;
            this.Loaded += AIReportsPopup_Loaded;
            CalculateInitialSize();
        }

        /// <summary>
        /// Uses the work area, which excludes the taskbar. For a 1920 by 1040 work area the window
        /// is 960 wide and 894.4 tall, Left is 1920 - 960 - 40 = 920 and Top is (1040 - 894.4) / 2
        /// = 72.8. These bounds become the first restore target.
        /// </summary>
        private void CalculateInitialSize()
        {
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;

            // Width: 50% of screen
            this.Width = screenWidth * 0.50;
            // Height: 86% of screen
            this.Height = screenHeight * 0.86;

            _originalWidth = this.Width;
            _originalHeight = this.Height;

            // Position: Right side of screen
            this.Left = screenWidth - this.Width - 40;
            // Center vertically
            this.Top = (screenHeight - this.Height) / 2;

            // Save for restore
            _originalLeft = this.Left;
            _originalTop = this.Top;
        }

        private async void AIReportsPopup_Loaded(object sender, RoutedEventArgs e)
        {
            this.BusyIndicator.Visibility = Visibility.Visible;
            this.PopupWebView.Visibility = Visibility.Collapsed;
            await InitializeWebViewAsync();
        }

        private async System.Threading.Tasks.Task InitializeWebViewAsync()
        {
            // A null browser folder in CreateAsync selects the installed WebView2 runtime, and
            // user data is kept under local application data. The navigation handlers are attached
            // before Source is set, so the first navigation also toggles the indicator. The URL is
            // parsed only here, so a malformed URL, a missing runtime or a failed setup all end in
            // the catch.
            try
            {
                // Folder for WebView2 data
                var folder = System.IO.Path.Combine(
                    Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    "Fairhaven Suite",
                    "WebView2Data");

                // Create environment
                var env = await CoreWebView2Environment.CreateAsync(null, folder);

                // Ensure WebView2 is initialized with env
                await PopupWebView.EnsureCoreWebView2Async(env);

                // Show loader while page loads
                PopupWebView.NavigationStarting += (s, e) =>
                {
                    BusyIndicator.Visibility = Visibility.Visible;
                    PopupWebView.Visibility = Visibility.Collapsed;
                };

                PopupWebView.NavigationCompleted += (s, e) =>
                {
                    BusyIndicator.Visibility = Visibility.Collapsed;
                    PopupWebView.Visibility = Visibility.Visible;
                };

                // Navigate to Angular URL (dynamic)
                PopupWebView.Source = new Uri(_angularUrl);
            }
            catch (Exception ex)
            {
                // Hides the indicator and shows the browser area so the window does not stay on
                // the spinner, then reports the exception message.
                BusyIndicator.Visibility = Visibility.Collapsed;
                PopupWebView.Visibility = Visibility.Visible;

                MessageBox.Show("Error loading AI Report: " + ex.Message);
            }
        }

        /// <summary>
        /// Header drag → window move
        /// </summary>
        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so it is called only on a left
            // press.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Minimize button
        /// </summary>
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Maximize / Restore button
        /// </summary>
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleMaximizeRestore();
        }

        /// <summary>
        /// Maximizes by filling the work area while WindowState stays Normal, which keeps the
        /// taskbar visible. The current bounds are saved before each maximize, so restore returns
        /// to wherever the window last was, not only to its first position.
        /// </summary>
        private void ToggleMaximizeRestore()
        {
            if (_isMaximized)
            {
                // RESTORE
                this.WindowState = WindowState.Normal;
                this.Width = _originalWidth;
                this.Height = _originalHeight;
                this.Top = _originalTop;
                this.Left = _originalLeft;
                _isMaximized = false;

                MaximizeButton.Content = "🗖"; // maximize icon
                MaximizeButton.ToolTip = "Maximize";
            }
            else
            {
                // MAXIMIZE
                _originalWidth = this.Width;
                _originalHeight = this.Height;
                _originalTop = this.Top;
                _originalLeft = this.Left;

                var workArea = SystemParameters.WorkArea;
                this.Left = workArea.Left;
                this.Top = workArea.Top;
                this.Width = workArea.Width;
                this.Height = workArea.Height;

                _isMaximized = true;

                MaximizeButton.Content = "🗗"; // restore icon
                MaximizeButton.ToolTip = "Restore";
            }
        }

        /// <summary>
        /// Covers state changes made by the system, such as snapping to maximized. When the restore
        /// branch sets WindowState to Normal, this runs while _isMaximized is still true, so that
        /// branch sets the icon itself. Minimizing and coming back while maximized by hand also
        /// keeps the restore icon.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (WindowState == WindowState.Maximized)
            {
                _isMaximized = true;
                MaximizeButton.Content = "🗗";
                MaximizeButton.ToolTip = "Restore";
            }
            else if (WindowState == WindowState.Normal && !_isMaximized)
            {
                MaximizeButton.Content = "🗖";
                MaximizeButton.ToolTip = "Maximize";
            }
        }

        /// <summary>
        /// Close popup
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Maximize / restore by double click
        /// </summary>
        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ToggleMaximizeRestore();
            }
        }
    }
}
