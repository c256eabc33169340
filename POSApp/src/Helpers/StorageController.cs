using POSApp.Data.DataModels;

namespace POSApp.Helpers
{
    /// <summary>
    /// Holds the register's current session. Callers change the session they get and hand it
    /// back through UpdateSession.
    /// </summary>
    public static class StorageController
    {
        private static StorageSession _currentSession = new StorageSession();

        public static StorageSession GetCurrentSession()
        {
            return _currentSession;
        }

        public static void UpdateSession(StorageSession session)
        {
            _currentSession = session;
        }
    }
}
