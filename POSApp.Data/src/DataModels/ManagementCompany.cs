/*
 * Groups clubs under one company, with its HQ club and shared gift-card flag.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class ManagementCompany
    {
        public long Id { get; set; }
        public bool HasCommonGiftCards { get; set; }
        public List<Club> Clubs { get; set; }
        public long HQClubId { get; set; }
    }
}
