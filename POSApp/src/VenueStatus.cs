/// <summary>
/// Exposes IsArchived as a static flag that always returns true.
/// </summary>
public class VenueStatus
{
    #region Properties

    public static bool IsArchived => true;

    #endregion Properties
}
