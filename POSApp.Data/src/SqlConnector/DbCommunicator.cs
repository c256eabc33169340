/*
 * Stores string settings as key/value rows in a Configuration table of a local SQLite file under
 * the user's local application data folder, and keeps one-row ID/Data payloads in named tables.
 * The first GetCommunicator call creates the folder, file and table and sets the path that
 * Connection reads. Each method then opens its own connection and closes it before returning.
 * Errors raised inside each method's try block come back as status text, 0 or an empty string;
 * Remove reports nothing.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace POSApp.Data.SqlConnector
{
    internal class DbCommunicator
    {
        private static DbCommunicator communicator;
        /// <summary>
        /// Static, so the path set by the first construction is the one Connection.GetDBConnection
        /// uses for every connection string.
        /// </summary>
        private static string _databaseFilePath;
        public static string DatabaseFilePath => _databaseFilePath;

        private DbCommunicator()
        {
            try
            {
                var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fenvoria");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                _databaseFilePath = Path.Combine(folderPath, "FenvoriaSettingsR1.db");
                // The folder and file are created only when absent, so an existing database keeps
                // its rows across runs.
                if (!File.Exists(_databaseFilePath))
                {
                    SQLiteConnection.CreateFile(_databaseFilePath);
                }
            }
            catch (Exception ex)
            {
            }
            // Sits outside the try above, so it runs even if creating the folder or file failed;
            // it depends on _databaseFilePath already being set, because Connection reads it.
            CreateConfigurationsTable();
        }

        private void CreateConfigurationsTable()
        {
            // IF NOT EXISTS makes this do nothing on an existing file; Key is the primary key, so
            // each key has at most one row.
            var cr_query = "CREATE TABLE IF NOT EXISTS [" + Tables.ConfigurationTable + "]([Key] TEXT NOT NULL PRIMARY KEY,[Value] TEXT NULL)";

            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                try
                {
                    connection.Open();
                    SQLiteCommand sqliteCmd = connection.CreateCommand();
                    sqliteCmd.CommandText = cr_query;
                    sqliteCmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                }
                finally
                {

                    connection.Close();
                }
            }
        }
        public static DbCommunicator GetCommunicator()
        {
            // Only the first call runs the constructor and its setup; later calls return the same
            // object.
            if (communicator == null)
            {
                communicator = new DbCommunicator();
            }
            return communicator;
        }
        public string Save(string key, string value)
        {
            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                var retData = string.Empty;
                SQLiteCommand command = null;
                try
                {
                    connection.Open();
                    command = connection.CreateCommand();
                    // INSERT OR REPLACE turns Save into an upsert keyed on the primary key: saving
                    // "a"="1" and then "a"="2" leaves a single row holding "2".
                    command.CommandText = "INSERT OR REPLACE INTO " + Tables.ConfigurationTable + "( Key,Value) Values(:Key,:Value)";
                    command.Parameters.Add(new SQLiteParameter(@"Key", key));
                    command.Parameters.Add(new SQLiteParameter(@"Value", value));
                    command.ExecuteNonQuery();
                    retData = "data Successfully Saved";
                }
                catch (Exception ex)
                {
                    // Callers learn the outcome only by comparing this returned text.
                    retData = "Error While saving data to local database";
                }
                finally
                {
                    // The command is still null if Open threw, which is why the dispose is
                    // null-conditional.
                    command?.Dispose();
                    connection.Close();
                }
                return retData;
            }
        }
        /// <summary>
        /// Returns the stored Value, or an empty string when the key is absent or the query fails;
        /// a NULL Value also gives an empty string, because DBNull.ToString() returns one.
        /// </summary>
        public string Fetch(string key)
        {
            var retData = string.Empty;
            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                SQLiteCommand selectCommand = null;
                SQLiteDataReader sqReader = null;

                try
                {
                    connection.Open();
                    selectCommand = connection.CreateCommand();
                    selectCommand.CommandText = "SELECT [Value] FROM " + Tables.ConfigurationTable + " where Key=:Key";
                    selectCommand.Parameters.Add(new SQLiteParameter(@"Key", key));
                    sqReader = selectCommand.ExecuteReader();
                    if (sqReader.Read())
                    {
                        retData = sqReader["Value"].ToString();
                    }
                    return retData;
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    sqReader?.Close();
                    selectCommand?.Dispose();
                    connection.Close();
                }
            }
            return retData;
        }
        /// <summary>
        /// Deleting a key that is not present simply removes no rows.
        /// </summary>
        public void Remove(string key)
        {
            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                SQLiteCommand selectCommand = null;
                try
                {
                    connection.Open();
                    selectCommand = connection.CreateCommand();
                    selectCommand.CommandText = "DELETE FROM  " + Tables.ConfigurationTable + " where Key=:Key";
                    selectCommand.Parameters.Add(new SQLiteParameter(@"Key", key));
                    selectCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    selectCommand?.Dispose();
                    connection.Close();
                }
            }
        }



        /// <summary>
        /// Replaces a table's contents with one row whose ID is 1: it empties the table with
        /// DeleteAll and inserts only if that returned 1. The table name is joined into the SQL
        /// text, so it must name an existing table that has ID and Data columns.
        /// </summary>
        public string Insert(string table, string data)
        {
            if (DeleteAll(table) == 1)
            {
                using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
                {
                    try
                    {
                        connection.Open();
                        SQLiteCommand command = connection.CreateCommand();
                        command.CommandText = "INSERT INTO " + table + "( ID,Data) Values(:ID,:Data)";
                        // The fixed ID of 1 cannot clash with an earlier row because the table was
                        // just emptied.
                        command.Parameters.Add(new SQLiteParameter(@"ID", 1));
                        command.Parameters.Add(new SQLiteParameter(@"Data", data));
                        command.ExecuteNonQuery();
                        return "data Successfully Saved";
                    }
                    catch (Exception ex)
                    {
                        return "Error While saving data to local database";
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            // DeleteAll returned 0, so no insert is attempted.
            return "not able to delete old data";
        }
        public string Update(string table, string data)
        {
            return "";
        }
        public string Delete(string table, int i = 0)
        {
            return "";
        }
        /// <summary>
        /// Returns 1 when the DELETE ran and 0 when opening or executing threw; a table that is
        /// already empty still gives 1.
        /// </summary>
        public int DeleteAll(string table)
        {
            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                try
                {
                    connection.Open();
                    DbCommand delCommand = connection.CreateCommand();
                    delCommand.CommandText = "DELETE FROM  " + table;
                    delCommand.ExecuteNonQuery();
                    return 1;
                }
                catch (Exception ex)
                {
                    return 0;
                }
                finally
                {
                    connection.Close();
                }
            }
        }
        /// <summary>
        /// Reads only the first row's Data, which matches the single row Insert leaves; an empty
        /// table or a failed query gives an empty string.
        /// </summary>
        public string Select(string table)
        {
            string retValue = string.Empty;
            using (SQLiteConnection connection = Connection.Instance.GetDBConnection())
            {
                try
                {
                    connection.Open();
                    SQLiteCommand command = connection.CreateCommand();
                    command.CommandText = "SELECT Data FROM " + table;
                    SQLiteDataReader reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        retValue = reader["Data"].ToString();
                    }
                    return retValue;
                }
                catch (Exception ex)
                {
                    return retValue;
                }
                finally
                {
                    connection.Close();
                }
            }
        }
    }
    public class Tables
    {
        public Tables()
        {
        }
        public static string ConfigurationTable = "Configuration";
    }

}
