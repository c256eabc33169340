/*
 * Groups static string members for payment account types, tee-booking payment states, lottery
 * request states and tee-booking states. The only logic is a lookup that turns a short
 * account-type code into its long label. The other members are fixed text, or empty holders.
 */
namespace POSApp.Notations
{
    class AuthorizeNetAccountType
    {
        public static string CNP { get { return "CNP"; } }
        public static string CP { get { return "CP"; } }

        public string Tag { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Matches with case-sensitive string equality against CNP and then CP. Any other input,
        /// including null or a lowercase code, falls through to the empty string.
        /// </summary>
        public static string GetFullAuthorizeAccountType(string type)
        {
            if (type == CNP)
                return "Card Not Present";
            else if(type == CP)
                return "Card Present";
            return "";
        }
    }

    public class PaymentMethod
    {
    }

    public class TeeBookingPaymentStatus
    {
        /// <summary>
        /// FULLYPAID, PARTIALLYPAID, PENDING and FAILED are assignable static fields, so a write
        /// changes them for every reader. DEPOSITRECEIVED is a get-only property.
        /// </summary>
        public static string FULLYPAID = "Fully Paid";
        public static string PARTIALLYPAID = "Partially Paid";
        public static string PENDING = "Pending";
        public static string DEPOSITRECEIVED { get { return "Deposit Received"; } }
        public static string FAILED= "Failed"; 

        public TeeBookingPaymentStatus()
        {

        }
    }
    class LotteryRequestStatus
    {
        public static string Requested {  get { return "Requested"; } }
        public static string Awarded { get { return "Awarded"; } }
    }
    class TeeBookingStatus
    {
        public static string CheckedIn
        {
            get
            {
                return "CheckedIn";
            }
        }
        public static string Cancelled
        {
            get
            {
                return "Cancelled";
            }
        }
        public static string Reserved
        {
            get
            {
                return "Reserved";
            }
        }
        public static string Raincheck 
        {
            get
            {
                return "Raincheck";
            }
        }        
    }
}
