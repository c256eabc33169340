/*
 * Fetches a weather report for a latitude and longitude and exposes the current temperature, an
 * icon path and a show/hide flag as bindable properties. Start records the coordinates and
 * schedules the first fetch one second later, and each tick then resets the interval to one hour.
 * Responses are parsed on the dispatcher, reading the temperature and icon from the "currently"
 * object. An icon path is set only when the icon name matches a WeatherIcon enum member, with
 * underscores read as hyphens. Blank coordinates hide the weather and stop the timer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.Repository;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace POSApp
{
    public class WeatherUpdater : INotifyPropertyChanged
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Hourly refresh interval, restored after each tick; Start shortens only the first wait to
        /// one second.
        /// </summary>
        private TimeSpan timeInterval = new TimeSpan(1, 0, 0);
        private double _temperature;
        private string weatherIcon;
        private static readonly Lazy<WeatherUpdater> lazyInsatnce = new Lazy<WeatherUpdater>(
               () => new WeatherUpdater());

        private bool isToShowWeather;

        public static  WeatherUpdater Instance
        {
            get
            {
                return lazyInsatnce.Value;
            }
        }

        private WeatherUpdater()
        {
            timer = new DispatcherTimer();
            timer.Interval = timeInterval;
            timer.Tick += timer_Tick;
        }

        public string Latitude
        {
            get;
            private set;
        }

        public string Longitude
        {
            get;
            private set;
        }

        public double CurrentTemperature
        {
            get
            {
                return _temperature;
            }
            set
            {
                _temperature = value;
                RaisePropertyChanged("CurrentTemperature");
            }
        }

        public string WeatherIcon
        {
            get
            {
                return weatherIcon;
            }
            set
            {
                weatherIcon = value;
                RaisePropertyChanged("WeatherIcon");
            }
        }

        public bool IsToShowWeather
        {
            get { return isToShowWeather; }
            set
            {
                isToShowWeather = value;
                RaisePropertyChanged("IsToShowWeather");
            }
        }

        public void Start(string latitude, string longitude)
        {
            if (String.IsNullOrWhiteSpace(latitude) || String.IsNullOrWhiteSpace(longitude))
            {
                IsToShowWeather = false;
                Latitude = Longitude = string.Empty;
                timer.Stop();
                return;
            }
            // Calling Start again with the same coordinates does nothing, so the running hourly
            // schedule is not reset; for example, Start("1","2") twice fetches only once.
            if (Latitude != latitude || Longitude != longitude)
            {
                timer.Stop();
                Latitude = latitude;
                Longitude = longitude;
                timer.Interval = new TimeSpan(0, 0, 1);
                timer.Start();
            }
        }

        public void Stop()
        {
            // Clearing the coordinates makes the next Start with any non-blank values count as a
            // change and restart the timer; IsToShowWeather keeps its last value.
            Latitude = Longitude = String.Empty;
            timer.Stop();
        }

        private void FetchWeatherInfo(string latitude, string longitude)
        {
            // Guards ticks that fire with coordinates that are missing.
            if (String.IsNullOrWhiteSpace(latitude) || String.IsNullOrWhiteSpace(longitude))
            {
                this.IsToShowWeather = false;
                return;
            }
            DataAccess.WeatherReport(latitude, longitude, async (x) =>
            {
               await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = x.Content;
                        // An empty body, like malformed JSON below, leaves the previous
                        // temperature, icon and visibility as they were.
                        if (content == string.Empty) return;

                        JContainer resJson = null;
                        try
                        {
                            resJson = JsonConvert.DeserializeObject<JContainer>(content);
                        }
                        catch (JsonReaderException)
                        {
                            return;
                        }
                        // A response without a "currently" object yields null here, and none of
                        // the properties are updated.
                        var currentTemp = (JObject)resJson["currently"];
                        if (currentTemp != null)
                        {
                            // The token's "temperature" field is converted with an explicit cast
                            // to double.
                            CurrentTemperature = (double)currentTemp["temperature"];
                            if (currentTemp["icon"] != null && !string.IsNullOrWhiteSpace(currentTemp["icon"].ToString()) && !ImageDoesNotExist(currentTemp["icon"].ToString()))
                            {
                                // For example, the icon "clear-day" is accepted only if the enum
                                // has a member clear_day, and the result is
                                // "/Images/clear-day.png"; an unknown name sets the icon to null.
                                WeatherIcon = "/Images/" + currentTemp["icon"].ToString() + ".png";
                            }
                            else
                            {
                                WeatherIcon = null;
                            }

                            IsToShowWeather = true;
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Normal);
            });
        }

        private bool ImageDoesNotExist(string iconName)
        {
            // Compares the name against every WeatherIcon member after replacing underscores with
            // hyphens, and returns true when none matches.
            return !Enum.GetValues(typeof(WeatherIcon)).Cast<WeatherIcon>().Any(icon => iconName == icon.ToString().Replace('_', '-'));
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Fetches with the stored coordinates, then switches the interval back to one hour, so
            // after the one-second first tick every later tick is an hour apart.
            FetchWeatherInfo(Latitude, Longitude);
            timer.Interval = timeInterval;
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
