/*
 * Exposes the current local time as a bindable property that announces a change once per second
 * while started, so bound clock displays refresh. The single lazily created instance owns a
 * DispatcherTimer, so the notifications are raised on the dispatcher thread.
 */
using Telerik.Windows.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace POSApp
{
    public class TimeUpdater : INotifyPropertyChanged
    {
        private DispatcherTimer timer;
        private static readonly Lazy<TimeUpdater> lazyInsatnce = new Lazy<TimeUpdater>(
        () => new TimeUpdater());

        public static TimeUpdater Instance
        {
            get
            {
                return lazyInsatnce.Value;
            }
        }

        private TimeUpdater()
        {
            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;
        }

        public void Start()
        {
            this.timer.Interval = new TimeSpan(0, 0, 1);
            this.timer.Start();
        }

        public void Stop()
        {
            this.timer.Stop();
        }

        /// <summary>
        /// Computed on each read and never stored; the tick only tells bindings to read it again.
        /// </summary>
        public DateTime CurrentDateTime
        {
            get { return DateTime.Now; }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            RaisePropertyChanged("CurrentDateTime");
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
