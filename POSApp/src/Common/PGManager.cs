namespace POSApp.Common
{
    /// <summary>
    /// Holds the card payment gateway the register uses (a CommonConstants.PG name).
    /// </summary>
    public class PGManager
    {
        private static PGManager instance;
        public static PGManager Instance
        {
            get { return instance ?? (instance = new PGManager()); }
        }

        public string CCPGName { get; set; }

        public bool IsPGSetup(string pgName)
        {
            return CCPGName == pgName;
        }
    }
}
