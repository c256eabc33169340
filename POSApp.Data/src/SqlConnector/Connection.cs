/*
 * Holds one shared instance, built by the static constructor, that returns a new, unopened SQLite
 * connection to the file at DbCommunicator's path; that path stays null until a DbCommunicator has
 * been constructed, and callers open, close and dispose each connection.
 */
using System.Data.SQLite;

namespace POSApp.Data.SqlConnector
{
    public class Connection
    {
        private static readonly Connection instance;
        static Connection()
        {
            instance = new Connection();
        }
        private Connection() { }

        public static Connection Instance
        {
            get
            {
                return instance;
            }
        }
        public SQLiteConnection GetDBConnection()
        {
            return new SQLiteConnection(@"data source=" + DbCommunicator.DatabaseFilePath);
        }
    }
}
