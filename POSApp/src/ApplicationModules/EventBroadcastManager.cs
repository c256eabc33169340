/*
 * Holds one process-wide instance that carries a Prism event aggregator for publishing and
 * subscribing to application events. Instance creates it on first access, using double-checked
 * locking on m_lock. The constructor fills EventAggregator, so every caller shares one aggregator
 * unless it is replaced.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Models;

namespace POSApp.ApplicationModules
{
    /*This class will be used to broadcast events*/
    public class EventBroadcastManager
    {
        private static EventBroadcastManager instance;

        private IEventAggregator _eventAggregator;

        //This object is used to support synchronization of threads.
        private static object m_lock = new object();

        public static EventBroadcastManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both passed the outer check from each creating an instance.
                if (instance == null)
                {
                    lock (m_lock)
                    {
                        if (instance == null)
                        {
                            instance = new EventBroadcastManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Settable. Replacing it changes the aggregator seen by every caller of Instance from then
        /// on.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

       
        private EventBroadcastManager()
        {
            if (EventAggregator == null)
            {
                EventAggregator = new EventAggregator();
            }
        }


    }
}
