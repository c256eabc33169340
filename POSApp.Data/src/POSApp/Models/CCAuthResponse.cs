/*
 * CardConnect's authorization reply, with its card product and receipt name nested as small
 * objects.
 */
namespace POSApp.Models
{
    /// <summary>
    /// Authorization reply of CardConnect. respstat "A" means approved; receipt holds the
    /// receipt as a JSON string.
    /// </summary>
    public class CCAuthResponse
    {
        /// <summary>
        /// Amounts, codes and the expiry stay strings, so a caller must parse amount itself before
        /// doing any arithmetic with it.
        /// </summary>
        public string amount { get; set; }
        public string account { get; set; }
        public string authcode { get; set; }
        /// <summary>
        /// Card product details from the reply; only the product name is kept.
        /// </summary>
        public binInfo binInfo { get; set; }
        public string entrymode { get; set; }
        public string expiry { get; set; }
        public string merchid { get; set; }
        public string receipt { get; set; }
        /// <summary>
        /// Holds only the name printed on the card's receipt, apart from the name field below.
        /// </summary>
        public receiptData receiptData { get; set; }
        public string respcode { get; set; }
        public string respstat { get; set; }
        public string resptext { get; set; }
        public string retref { get; set; }
        public string token { get; set; }
        public string name { get; set; }
    }

    public class binInfo
    {
        public string product { get; set; }
    }

    public class receiptData
    {
        public string nameOnCard { get; set; }
    }
}
