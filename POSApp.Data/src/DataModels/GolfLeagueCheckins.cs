namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One golfer's check-in sent in a GolfLeagueCheckinRequestBody.
    /// </summary>
    public class GolfLeagueCheckins
    {
    }
}
