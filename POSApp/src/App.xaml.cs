/*
 * Starts and stops the WPF point-of-sale application. Main lets only the first running instance
 * create the App, load its XAML and run it. OnStartup then configures logging, registers the
 * unhandled-exception handlers, runs the bootstrapper, and starts the web socket helper, the
 * update check, the Pusher connection and crash reporting, in that order. The web socket client is
 * shared state: it is closed by every exception handler, by the crash description loader and by
 * OnExit.
 */
using log4net;
using log4net.Repository.Hierarchy;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Shell;
using POSApp.ApplicationModules.Logging;
using POSApp.Config;
using POSApp.Handler;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using POSApp.Data.DataModels;
using Microsoft.Win32;
using WinSparkleDotNet;
using Microsoft.HockeyApp;

namespace POSApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// This POS location; its client key is the ClientKey setting.
        /// </summary>
        public static LocationInfo Location { get; set; } = new LocationInfo { LocationClientKey = RestConfig.ClientKey };

        [STAThread]
        public static void Main()
        {
            try
            {
                Northwoods.GoXam.Diagram.LicenseKey = "YOUR_GOXAM_LICENSE_KEY";
                // InitializeAsFirstInstance returns false when another process already holds this
                // identifier, so a second launch ends without creating an App.
                if (SingleInstance<App>.InitializeAsFirstInstance("R1_C70B96EB-9184-4EFE-BAF0-B78FF9F3F8FB"))
                {
                    var application = new App();

                    // InitializeComponent must load the XAML before Run starts the dispatcher,
                    // which raises Startup and so OnStartup.
                    application.Init();
                    application.Run();

                    // Allow single instance code to perform cleanup operations
                    SingleInstance<App>.Cleanup();
                }
            }
            catch (Exception ex)
            { 
            }

        }
        public void Init()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs in the first instance when another launch is attempted; the arguments are ignored,
        /// and the main window is restored if minimized and brought forward.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;

            }

            // bring the window to the front
            Application.Current.MainWindow.Activate();
            // Setting Topmost on and then off lifts the window above others without leaving it
            // pinned on top.
            Application.Current.MainWindow.Topmost = true;
            Application.Current.MainWindow.Topmost = false;
            Application.Current.MainWindow.Focus();

            return true;
        }
        public static string CourseId { get; set; }
        /// <summary>
        /// Maps a view name to a number; it stays null until OnStartup seeds three views with 1.
        /// </summary>
        public static Dictionary<string, int> LastViewNumberLookup { get; set; }
        /// <summary>
        /// Everything before the final await runs synchronously on the UI thread, so the startup
        /// order below is fixed.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // Configure log4net using the .config file
            log4net.Config.XmlConfigurator.Configure();

            ApplicationLogger.Warn("App Launched");
            ApplicationLogger.Warn( Assembly.GetExecutingAssembly().GetName().Version.ToString());

            // This will check if the current application is running with 32 bit or 64 bit.
            if (IntPtr.Size == 4)
            {
                ApplicationLogger.Warn("Architecture : 32-bit");
            }
            else if (IntPtr.Size == 8)
            {
                ApplicationLogger.Warn("Architecture : 64-bit");
            }
    
            LastViewNumberLookup = new Dictionary<string, int>();

            LastViewNumberLookup.Add("CustomerView", 1);
            LastViewNumberLookup.Add("SalesView", 1);
            LastViewNumberLookup.Add("CRMView", 1);

            // The handlers are registered before the bootstrapper runs, so errors raised while
            // bootstrapping reach them.
            SetupExceptionHandling();

            new BootStrapper().Run();
            // Reading the instance only forces the WebSocketHelper singleton to be created here.
            var obj = WebSocketHelper.instance;

            #region Auto Updater
            CheckForUpdate();
            #endregion
         
            PusherHandler.Instance.connect();

            // The description loader closes the web socket, then adds ClubId and ClubName when a
            // club is found; if an error occurs, the text built so far is returned.
            HockeyClient.Current.Configure("YOUR_HOCKEYAPP_APP_ID")
            .SetExceptionDescriptionLoader((ex) =>
            {
                var description = "";

                try
                {
                    CloseWebSocket();
                    Club club = POSApp.Data.Repository.DataAccess.GetClub() ;
                    if(club != null)
                    {
                        description = description + "ClubId: "+ club.ClubId;
                        description = description + "\nClubName: " + club.ClubName;
                    }
                }
                catch (Exception ex1)
                {

                }
                


                return description;
            });

            await HockeyClient.Current.SendCrashesAsync(true);
        }

        private void SetupExceptionHandling()
        {
            // The AppDomain handler cannot stop termination, while the dispatcher handler sets
            // Handled and the task handler calls SetObserved, so those two let the app keep
            // running.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                CloseWebSocket();
                LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");
            };

            DispatcherUnhandledException += (s, e) =>
            {
                CloseWebSocket();
                LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
                e.Handled = true;
            };

            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                CloseWebSocket();
                LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
                e.SetObserved();
            };
        }

        /// <summary>
        /// Writes the message and stack trace as two Fatal log entries.
        /// </summary>
        private void LogUnhandledException(Exception exception, string source)
        {
            ApplicationLogger.Fatal(exception.Message);
            ApplicationLogger.Fatal(exception.StackTrace);
        }

        /// <summary>
        /// Closes the socket, stops log4net, releases WinSparkle and disposes the helper before the
        /// base exit runs.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            CloseWebSocket();
            LogManager.Shutdown();
            CleanupWinsparkleData();
            WebSocketHelper.DisposeInstance();
            base.OnExit(e);
        }

        private void CleanupWinsparkleData()
        {
            try
            {
                WinSparkle.Current.Cleanup();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The appcast URL is set before WinSparkle is initialized and asked to check with its own
        /// UI; any failure is shown in an error box instead of stopping startup.
        /// </summary>
        private void CheckForUpdate()
        {
            try
            {

                string updateURL = RestConfig.AppDescriptorFileURL("internal");
                ApplicationLogger.Warn("update url : " + updateURL);

                WinSparkle.Current.SetAppcastUrl(updateURL);
                WinSparkle.Current.Init();
                WinSparkle.Current.CheckUpdateWithUI();
                ApplicationLogger.Warn("update url : " + updateURL);
            }
            catch (Exception e)
            {
                
                MessageBox.Show(e.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);

            }
        }
        /// <summary>
        /// Both null checks are needed because this can run from an exception handler before the
        /// helper or its client exists, and it may run more than once.
        /// </summary>
        private void CloseWebSocket()
        {
                if (WebSocketHelper.instance != null && WebSocketHelper.instance.webSocketClient != null)
                {
                    WebSocketHelper.instance.webSocketClient.Close();
                }
            
        }
    }
}
