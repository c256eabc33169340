namespace POSApp
{
    public static class Enumerations
    {
        /// <summary>
        /// The hosted environments whose names change labels of the program.
        /// </summary>
        public enum Environments
        {
            CC25
        }
    }
}
