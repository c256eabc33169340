/*
 * Shapes the response to copying inventory to clubs: a status, a message, and a record with the
 * lists of clubs that succeeded and failed.
 */
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public class ClonetoClubResponseBody
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public CloneToClub Record { get; set; }
    }

    public class CloneToClub
    {
        public List<ClubCloneResult> SuccessClubs { get; set; }
        public List<ClubCloneResult> FailedClubs { get; set; }
    }
    /// <summary>
    /// Each club entry holds its id and name and can also hold error text.
    /// </summary>
    public class ClubCloneResult
    {
        public long ClubId { get; set; }
        public string ClubName { get; set; }
        public string Error { get; set; }
    }
}
