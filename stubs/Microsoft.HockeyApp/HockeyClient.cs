// Stand-in for HockeySDK's HockeyClient (Microsoft.HockeyApp), crash and event reporting to HockeyApp.
using System;
using System.Threading.Tasks;

namespace Microsoft.HockeyApp
{
    /// <summary>
    /// The service is not reachable here: events are dropped and crash reports are never sent.
    /// </summary>
    public class HockeyClient
    {
        private string appId;
        private Func<Exception, string> exceptionDescriptionLoader;

        public static HockeyClient Current { get; } = new HockeyClient();

        public HockeyClient Configure(string appId)
        {
            this.appId = appId;
            return this;
        }

        public HockeyClient SetExceptionDescriptionLoader(Func<Exception, string> descriptionLoader)
        {
            exceptionDescriptionLoader = descriptionLoader;
            return this;
        }

        /// <summary>Nothing is sent, so the answer is always false.</summary>
        public Task<bool> SendCrashesAsync(bool sendAutomatically)
        {
            return Task.FromResult(false);
        }

        /// <summary>Dropped: there is no service to send the event to.</summary>
        public void TrackEvent(string eventName)
        {
        }
    }
}
