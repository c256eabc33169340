namespace POSApp
{
    /// <summary>
    /// The terminal's database connections, set from the terminal's database configuration.
    /// </summary>
    public class TerminalConfig
    {
        public string DBConfig { get; set; }
        public string DBISConfig { get; set; }

        public void SetConnection(string databaseConfiguration)
        {
            DBConfig = databaseConfiguration;
            DBISConfig = databaseConfiguration;
            GlobalSysConfig.DB_Sql_ConStr = databaseConfiguration;
        }
    }
}
