/*
 * Response whose Record is an account record whose type comes from POSApp.Models.
 */
using POSApp.Models;

namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooksAccountResponse : BaseResponseBody
    {
        public QuickBooksAccountRecord Record { get; set; }
    }
}
