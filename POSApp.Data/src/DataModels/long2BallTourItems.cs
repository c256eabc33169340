namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The second item chosen for a two-ball-tour order.
    /// </summary>
    public class long2BallTourItems
    {
    }
}
