/*
 * Wraps one shared Pusher client that feeds live club and course updates into the app. Each
 * subscribe method first drops any earlier channel of the same kind, then subscribes to a channel
 * named from the configured environment prefix plus the club or course ID. Event bindings are
 * attached only in the Subscribed callbacks, so nothing is bound until the server confirms the
 * subscription. Each bound event is logged to the console and re-raised through a public event,
 * with tee booking payloads converted into typed records first. Callers get Instance, call
 * connect, and subscribe; the IsSubscribed flags report whether confirmation has arrived.
 */
using System;
using System.Collections.Generic;
using PusherClient;
using Newtonsoft.Json;
using POSApp.Data.DataModels;

namespace POSApp
{
    public class PusherHandler
    {
        public delegate void TeeBookingUpdateRecievedEventHandler(EditTeeBookingResponseRecord editTeeBookingResponseRecord);
        public delegate void TeeGroupBookingUpdateRecievedEventHandler(TeeGroupBookingResponseRecord teeGroupBookingResponseRecord);
        public delegate void DailyStastisticsUpdateRecievedEventHandler(dynamic data);
        public delegate void OrderReopenedRecievedEventHandler(dynamic data);
        public delegate void MessageReceivedEventHandler(dynamic data);

        /// <summary>
        /// Lazily created by Instance and kept for the life of the process, so every caller shares
        /// one connection and one pair of channels.
        /// </summary>
        private static PusherHandler instance;
        private Pusher pusher;
        private Channel club;
        private Channel course;
        /// <summary>
        /// Set true only inside the Subscribed callbacks and cleared on unsubscribe, so these flags
        /// stay false between a subscribe call and the server's confirmation.
        /// </summary>
        private bool isSubscribedToCourse;
        private bool isSubscribedToClub;

        public static PusherHandler Instance
        {
            get {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each building a Pusher client.
                if (instance == null)
                {
                    lock (m_lock)
                    {
                        if (instance == null)
                        {
                            instance = new PusherHandler();
                        }
                    }
                }
                return instance;
            }
        }


        public bool IsSubscribedToCourse
        {
            get
            {
                return isSubscribedToCourse;
            }
            private set
            {
                isSubscribedToCourse = value;
            }
        }

        public bool IsSubscribedToClub
        {
            get
            {
                return isSubscribedToClub;
            }
            private set
            {
                isSubscribedToClub = value;
            }
        }

        private static object m_lock = new object();
        /// <summary>
        /// Builds the client with the configured key but does not connect; connect must be called
        /// separately.
        /// </summary>
        private PusherHandler() {
            IsSubscribedToClub = false;
            IsSubscribedToCourse = false;
            pusher = new Pusher(POSApp.Config.RestConfig.PusherKey);
            // Monitor all events affecting the connection state
            pusher.ConnectionStateChanged += pusher_ConnectionStateChanged;

            // Monitor errors that occur within Pusher
            pusher.Error += pusher_Error;
        }
        void pusher_ConnectionStateChanged(object sender, ConnectionState state)
        {
            Console.WriteLine("Connection state: " + state.ToString());
        }

        void pusher_Error(object sender, PusherException error)
        {
            Console.WriteLine("Pusher Error: " + error.ToString());
        }

        public void connect() {
            pusher.Connect();
        }
        public ConnectionState getStatus()
        {
            return pusher.State;
        }

        public void subscribeClub() {
            // Clears the previous club channel and its bindings first, so calling this again, for
            // example after the club changes, does not leave the old channel delivering events.
            unsubscribeClub();
            // With environment prefix "dev" and ClubId 12 the channel name is "dev_club_12".
            string channel_name = POSApp.Config.RestConfig.PusherENV +"_club_" + POSApp.Data.Repository.DataAccess.GetClub().ClubId;
            club = pusher.Subscribe(channel_name);
            club.Subscribed += club_Subscribed;
        }
        public void unsubscribeClub() {
            if (club != null)
            {
                // Removing the bound lambdas before unsubscribing stops further deliveries; the
                // club field keeps the old object, so a repeated unsubscribe runs these calls on
                // it again.
                club.UnbindAll();
                club.Unsubscribe();
                club.Subscribed -= club_Subscribed;
            }
            IsSubscribedToClub = false;
        }
        /// <summary>
        /// Called when the server confirms the club subscription; binding here ties the handlers to
        /// a confirmed channel.
        /// </summary>
        private void club_Subscribed(object sender)  {
            Console.WriteLine("Subscribed!");
            IsSubscribedToClub = true;
            club.Bind("order_reopened", (dynamic data) =>
            {
                Console.WriteLine(data.payload);
                OrderReopenedUpdate(data);
            });

            club.Bind("message_received", (dynamic data) => {
                Console.WriteLine(data.payload);
                MessageReceivedUpdate(data);
            });
        }

        public void subscribeCourse() {
            unsubscribeCourse();
            // With prefix "dev" and a selected course ID of 7 the channel name is "dev_course_7".
            string channel_name = POSApp.Config.RestConfig.PusherENV + "_course_" + ApplicationData.Instance.SelectedCourse.ID;
            course = pusher.Subscribe(channel_name);
            course.Subscribed += course_Subscribed;
        }
        public void unsubscribeCourse() {
            if (course != null)
            {
                course.UnbindAll();
                course.Unsubscribe();
                course.Subscribed -= course_Subscribed;
            }
            IsSubscribedToCourse = false;
        }
        
        private void course_Subscribed(object sender)
        {
            Console.WriteLine("Subscribed!");
            IsSubscribedToCourse = true;
            // Statistics data is passed through as the raw dynamic object, without conversion.
            course.Bind("daily_statistics_update", (dynamic data) =>
            {
                Console.WriteLine(data);
                OnDailyStatisticsUpdate(data);
            });


            course.Bind("teebooking", (dynamic data) =>
            {
                Console.WriteLine(data);
                // The dynamic payload is serialized back to JSON text and deserialized so
                // Newtonsoft.Json can map it onto the typed record.
                var editTeeBookingRecordResponse = JsonConvert.DeserializeObject<EditTeeBookingResponseRecord>(JsonConvert.SerializeObject(data.payload));

                OnTeeBookingUpdate(editTeeBookingRecordResponse);
            });

            course.Bind("teegroupbooking", (dynamic data) =>
            {
                Console.WriteLine(data);
                var teeGroupBookingResponseRecord = JsonConvert.DeserializeObject<TeeGroupBookingResponseRecord>(JsonConvert.SerializeObject(data.payload));

                OnTeeGroupBookingUpdate(teeGroupBookingResponseRecord);

                // Subscribers have already been notified by this point, so the notification text
                // is read after they run.
                var message = teeGroupBookingResponseRecord.TeeGroupBooking.Description;

                // A notification shows when no terminal is set or the terminal's setting is null
                // or true; only an explicit false suppresses it.
                if (ApplicationData.Instance.CurrentTerminal == null  || ApplicationData.Instance.CurrentTerminal.ShowsDesktopNotification.GetValueOrDefault(true))
                {
                    NotificationManager.ShowInformation("Tee Group Booking", message);
                }
            });

            // Evaluated once when the subscription is confirmed, so changing the on-demand setting
            // or section visibility later has no effect until the course channel is subscribed
            // again.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.EnableOnDemand)) {
                if(ApplicationData.Instance.ShowOnDemandSection == System.Windows.Visibility.Collapsed)
                {
                    course.Bind("refresh_on_demand", (dynamic data) =>
                    {
                        BackgroundTaskManager.Instance.RefreshOnDemandOrders();

                    });
                }
            }

            // Same condition as above, checked again to bind the new-order event.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.EnableOnDemand))
            {
                if (ApplicationData.Instance.ShowOnDemandSection == System.Windows.Visibility.Collapsed)
                {
                    course.Bind("new_on_demand_order", (dynamic data) =>
                    {
                        BackgroundTaskManager.Instance.NewOnDemandOrders();

                    });
                }
            }
        }


        public event DailyStastisticsUpdateRecievedEventHandler DailyStastisticsUpdateRecieved;
        /// <summary>
        /// Adds a caller's handler to the client's state changes alongside the built-in console
        /// logger; callers should remove it with the matching unsubscribe method.
        /// </summary>
        public void subscribeConnectionChange(ConnectionStateChangedEventHandler connectionStateChangedEventHandler)
        {
            pusher.ConnectionStateChanged += connectionStateChangedEventHandler;
        }

        public void unsubscribeConnectionChange(ConnectionStateChangedEventHandler connectionStateChangedEventHandler)
        {
            pusher.ConnectionStateChanged -= connectionStateChangedEventHandler;
        }

        private void OnDailyStatisticsUpdate(dynamic data)
        {
            // Copying the delegate to a local means a subscriber removed on another thread between
            // the null check and the call cannot cause a null invocation.
            DailyStastisticsUpdateRecievedEventHandler handler = DailyStastisticsUpdateRecieved;
            if (handler != null)
            {
                handler(data);
            }
        }

        /// <summary>
        /// Raised with the typed record built from each tee booking event on the course channel.
        /// </summary>
        public event TeeBookingUpdateRecievedEventHandler TeeBookingUpdateRecieved;
        private void OnTeeBookingUpdate(EditTeeBookingResponseRecord editTeeBookingResponseRecord)
        {
            TeeBookingUpdateRecievedEventHandler handler = TeeBookingUpdateRecieved;
            if (handler != null)
            {
                handler(editTeeBookingResponseRecord);
            }
        }

        /// <summary>
        /// Raised before the desktop notification for each tee group booking event.
        /// </summary>
        public event TeeGroupBookingUpdateRecievedEventHandler TeeGroupBookingUpdateRecieved;
        private void OnTeeGroupBookingUpdate(TeeGroupBookingResponseRecord teeGroupBookingResponseRecord)
        {
            TeeGroupBookingUpdateRecievedEventHandler handler = TeeGroupBookingUpdateRecieved;
            if (handler != null)
            {
                handler(teeGroupBookingResponseRecord);
            }
        }

        /// <summary>
        /// Raised with the raw dynamic data of each order-reopened event on the club channel.
        /// </summary>
        public event OrderReopenedRecievedEventHandler OrderReopenedRecieved;

        /// <summary>
        /// Follows the same copy-then-check pattern as the other raise methods.
        /// </summary>
        private void OrderReopenedUpdate(dynamic data)
        {
            OrderReopenedRecievedEventHandler handler = OrderReopenedRecieved;
            if (handler != null)
            {
                handler(data);
            }
        }

        /// <summary>
        /// Raised with the raw dynamic data of each message event on the club channel.
        /// </summary>
        public event MessageReceivedEventHandler MessageReceived;

        private void MessageReceivedUpdate(dynamic data)
        {
            MessageReceivedEventHandler handler = MessageReceived;
            if (handler != null)
            {
                handler(data); 
            }
        }
    }
}
