/*
 * Polls the server once a minute for the club's current discounts and applies the result to shared
 * application state. A single instance is created lazily and shared through Instance. Its
 * DispatcherTimer does nothing until Start is called, and its ticks run on the dispatcher thread.
 * An OK response that carries a record clears any custom discounts held in ApplicationData. An
 * Unauthorized response tears down the session and restarts the login flow, and any other status
 * is tracked and reported to the user.
 */
using Microsoft.HockeyApp;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace POSApp
{
    [Export]
    public class RegisterDiscountUpdater : INotifyPropertyChanged
    {
        private static readonly Lazy<RegisterDiscountUpdater> lazyInsatnce = new Lazy<RegisterDiscountUpdater>(
        () => new RegisterDiscountUpdater());

        public static RegisterDiscountUpdater Instance { get {
                return lazyInsatnce.Value;
            }
        }

        private bool isBusy;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged, so bound
        /// busy indicators always refresh.
        /// </summary>
        public bool IsBusy { get { return isBusy; } set { isBusy = value; RaisePropertyChanged("IsBusy"); } }

        DispatcherTimer timer;

        private RegisterDiscountUpdater()
        {
            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;
        }

        public void Start()
        {
            // One minute between discount checks; the first check also happens one minute after
            // Start, not immediately.
            timer.Interval = new TimeSpan(0, 1, 0);
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }


        private void timer_Tick(object sender, EventArgs e)
        {
            IsBusy = true;
            SaveChoiceRequestBody<long> body = new SaveChoiceRequestBody<long>(ApplicationData.Instance.SelectedCourse.Club.ClubId);
            // The response is handled in a callback, and only the OK branch moves its work onto
            // the dispatcher before touching ApplicationData and IsBusy.
            POSDataAccess.GetCurrentDiscounts(DataAccess.GetClub().ClubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var discountModel = JsonConvert.DeserializeObject<DiscountResponseBody>(xx.Content);
                        if (discountModel.Record != null)
                        {
                            // Custom discounts are dropped only when the server returned a record
                            // and the local list has at least one entry; an empty list is left as
                            // it is.
                            if (ApplicationData.Instance.CustomDiscount != null && ApplicationData.Instance.CustomDiscount.Count > 0)
                            {
                                ApplicationData.Instance.CustomDiscount = null;
                            }
                            IsBusy = false;
                        }
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Stops every periodic updater and the club and course subscriptions, deletes the stored
        /// user, club and course, and clears the in-memory course data before relaunching the
        /// bootstrapper.
        /// </summary>
        protected void LogoutonUnAuthorizedAccess()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                TimeUpdater.Instance.Stop();
                Stop();
                WeatherUpdater.Instance.Stop();
                InventoryPricingScheduleManager.Instance.StopTimer();
                PusherHandler.Instance.unsubscribeClub();
                PusherHandler.Instance.unsubscribeCourse();
                DataAccess.DeleteLoggedInUser();
                DataAccess.DeleteClub();
                DataAccess.DeleteSelectedCourse();
                ApplicationData.Instance.SelectedCourse = null;
                ApplicationData.Instance.CourseUserList = null;
                // Queued as a separate dispatcher action, so it runs only after this action,
                // including the window-hiding loop below, has finished; the old main window is
                // closed after the new bootstrapper has run.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Window main = Application.Current.MainWindow;
                    BootStrapper bootStrapper = new BootStrapper();
                    bootStrapper.Run();
                    main.Close();
                }), null);

                // Windows are hidden in enumeration order until the one named "LogiinView" is
                // reached; return ends the loop there, so windows listed after it stay visible.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Name != "LogiinView")
                    {
                        window.Hide();
                    }
                    else
                        return;
                }
            }), null);
        }

        /// <summary>
        /// Both the tracking event and the optional "Something went wrong" box run on the
        /// dispatcher, so this can be called from a non-UI callback.
        /// </summary>
        protected void HandleUnprocessableResponseErrorMessage(bool alertUser, IRestResponse response = null)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                HockeyClient.Current.TrackEvent("DefaultUnprocessableResponseError");
                if (alertUser)
                    MessageBox.Show("Something went wrong");
            }), null);
        }

        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
