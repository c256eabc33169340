namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The kind of order line for a golf league check-in. An order line whose ItemType is this type's
    /// assembly-qualified name is of this kind.
    /// </summary>
    public class GolfLeagueCheckinOrderLineItem
    {
    }
}
