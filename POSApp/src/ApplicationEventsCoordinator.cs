/*
 * Process-wide hub through which one part of the application announces tee-booking slot updates
 * and drag-drop start and stop, and other parts subscribe to them. A single lazily created
 * instance holds the subscriber lists. Each On method invokes its handlers synchronously on the
 * caller's thread and does nothing when no handler is attached.
 */
using POSApp.Data.DataModels;

namespace POSApp
{
    public class ApplicationEventsCoordinator
    {
        private static ApplicationEventsCoordinator instance;
        private static object m_lock = new object();

        public static ApplicationEventsCoordinator Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from
                // creating two instances.
                if (instance == null)
                {
                    lock (m_lock)
                    {
                        if (instance == null)
                        {
                            instance = new ApplicationEventsCoordinator();
                        }
                    }
                }
                return instance;
            }
        }

        public event TeeBookingSlotUpdatedEventHandler TeeBookingSlotUpdateRecieved;
        public void OnTeeBookingSlotUpdate(EditTeeBookingResponseRecord editTeeBookingResponseRecord)
        {
            TeeBookingSlotUpdatedEventHandler eventHandler = TeeBookingSlotUpdateRecieved;
            eventHandler?.Invoke(editTeeBookingResponseRecord);
        }

        public event DragDropStartEventHandler DragDropStart;
        public void OnDragDropStart()
        {
            DragDropStartEventHandler eventHandler = DragDropStart;
            eventHandler?.Invoke();
        }

        public event DragDropStopEventHandler DragDropStop;
        public void OnDragDropStop()
        {
            DragDropStopEventHandler eventHandler = DragDropStop;
            eventHandler?.Invoke();
        }

        public delegate void TeeBookingSlotUpdatedEventHandler(EditTeeBookingResponseRecord editTeeBookingResponseRecord);
        public delegate void DragDropStartEventHandler();
        public delegate void DragDropStopEventHandler();
    }
}
