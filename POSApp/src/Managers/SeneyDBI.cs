using System.Collections.Generic;

namespace POSApp.Managers
{
    /// <summary>
    /// Keeps the results that the card terminal reports for the payment in progress.
    /// </summary>
    public class SeneyDBI
    {
        private static SeneyDBI instance;
        public static SeneyDBI Instance
        {
            get { return instance ?? (instance = new SeneyDBI()); }
        }

        public List<object> Results { get; } = new List<object>();

        public void ClearResult()
        {
            Results.Clear();
        }
    }
}
