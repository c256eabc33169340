/*
 * Holds a cardholder's full, first and last name as three independent settable strings, with
 * nothing keeping them in step.
 */
using POSApp.Common;
using POSApp.Data.DataModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Card specific details 
    /// </summary>
    public class CardDataCardConnect
    {
        public CardDataCardConnect()
        {
        }

        public string FullName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
