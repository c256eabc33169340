/*
 * Company name plus refresh token expiry; the expiry may be null.
 */
using System;

namespace POSApp.Models
{
    public class QBOCredentials
    {
        public string QBOCompanyName { get; set; }
        public DateTime? QBORefreshTokenExpiry { get; set; }
    }
}
