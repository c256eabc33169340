/*
 * Uses the sqlite-net library to create the Courses and Login tables in the database file at a
 * given path. Each table maps an auto-incrementing ID to a required Data string.
 */
using System.Net.NetworkInformation;
using SQLite;

namespace POSApp.Data
{
    public class SQLiteDb
    {
        string _path;
        public SQLiteDb(string path)
        {
            this._path = path;

        }

        public void Create()
        {
            using (var connection = new SQLiteConnection(_path))
            {
                // The connection is disposed once both tables exist, so Create keeps no handle
                // open.
                connection.CreateTable<Courses>();
                connection.CreateTable<Login>();
            }
        }

    }



    public class Courses
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }

        [NotNull]
        public string Data { get; set; }
    }


    public class Login
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }

        [NotNull]
        public string Data { get; set; }
    }
}
