/*
 * Delays an action until calls stop arriving. Each call restarts one shared DispatcherTimer, and
 * only the latest action runs, once, with the latest argument.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class DebounceDispatcher
    {
        private System.Windows.Threading.DispatcherTimer timer;
        private Action<object> action;

        public void Debounce(int intervalMs, Action<object> action, object actionArgs = null)
        {
            this.action = action;

            // The interval is set only when the timer is first created; intervalMs on later calls
            // is ignored.
            if (timer == null)
            {
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(intervalMs);
                timer.Tick += OnTimerTick;
            }
            else
                timer.Stop();
            timer.Tag = actionArgs;
            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            timer.Stop();
            action.Invoke(timer.Tag);
        }
    }
}
