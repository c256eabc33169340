/*
 * Singleton that drives periodic menu-price refreshes. Once StartTimer is called, a
 * DispatcherTimer ticks every second, and any tick falling on second 0 of the current minute
 * publishes RegisterMenuItemRefresh with true through the Prism event aggregator. Nothing is
 * published while EventAggregator is null.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using POSApp.Events;

namespace POSApp
{
    public class InventoryPricingScheduleManager
    {

        private DispatcherTimer timer;
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public static InventoryPricingScheduleManager Instance
        {
            get
            {
                return lazyInsatnce.Value;
            }
        }

        private TimeSpan timeInterval = new TimeSpan(0, 0, 1);

        private InventoryPricingScheduleManager()
        {
            // Tick runs on the dispatcher of the thread that first reads Instance, because the
            // Lazy factory constructs the timer there.
            timer = new DispatcherTimer();
            timer.Interval = timeInterval;
            timer.Tick += timer_Tick;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            ModifyMenuItemPricingsForCurrentTime();
        }

        public void StartTimer()
        {
            timer.Start();
        }
        public void StopTimer()
        {
            timer.Stop();
        }
        public void ModifyMenuItemPricingsForCurrentTime()
        {
            ApplyPricingScheduleOnMenuItemsForCurrentTime();
        }
        public void ApplyPricingScheduleOnMenuItemsForCurrentTime()
        {
            // The refresh fires at most about once a minute; tick timing decides whether a given
            // minute's second 0 is hit.
            if (DateTime.Now.Second == 00)
            {
                if (this.EventAggregator != null)
                {
                    this.EventAggregator.GetEvent<RegisterMenuItemRefresh>().Publish(true);
                }

            }
        }
        private static readonly Lazy<InventoryPricingScheduleManager> lazyInsatnce = new Lazy<InventoryPricingScheduleManager>(() => new InventoryPricingScheduleManager());
    }
}
