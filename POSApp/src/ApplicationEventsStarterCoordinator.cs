/*
 * Follows the same pattern as ApplicationEventsCoordinator but is a separate singleton with its
 * own subscriber lists, carrying starter tee-booking slot updates and drag-drop start and stop.
 * Handlers attached here never receive events raised on ApplicationEventsCoordinator, and the
 * reverse holds too.
 */
using POSApp.Data.DataModels;

namespace POSApp
{
    public class ApplicationEventsStarterCoordinator
    {
        private static ApplicationEventsStarterCoordinator instance;
        private static object m_lock = new object();

        public static ApplicationEventsStarterCoordinator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (m_lock)
                    {
                        if (instance == null)
                        {
                            instance = new ApplicationEventsStarterCoordinator();
                        }
                    }
                }
                return instance;
            }
        }

        public event StarterTeeBookingSlotUpdatedEventHandler StarterTeeBookingSlotUpdateRecieved;
        public void OnStarterTeeBookingSlotUpdate(EditTeeBookingResponseRecord editTeeBookingResponseRecord)
        {
            // The handler list is copied into a local first, so a subscriber removed on another
            // thread between the null check and the call cannot leave a null delegate to invoke.
            StarterTeeBookingSlotUpdatedEventHandler eventHandler = StarterTeeBookingSlotUpdateRecieved;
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

        public delegate void StarterTeeBookingSlotUpdatedEventHandler(EditTeeBookingResponseRecord editTeeBookingResponseRecord);
        public delegate void DragDropStartEventHandler();
        public delegate void DragDropStopEventHandler();
    }
}
