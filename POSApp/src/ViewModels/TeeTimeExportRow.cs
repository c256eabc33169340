namespace POSApp.ViewModels
{
    /// <summary>
    /// One exported row of two columns: the tee time and the players booked on it.
    /// </summary>
    public class TeeTimeExportRow<TTime, TPlayers>
    {
        public TeeTimeExportRow(TTime time, TPlayers players)
        {
            Time = time;
            Players = players;
        }

        public TTime Time { get; set; }
        public TPlayers Players { get; set; }
    }
}
