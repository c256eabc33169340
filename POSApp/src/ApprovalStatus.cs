/// <summary>
/// Holds a status name paired with a flag marking whether it is selected.
/// </summary>
public class ApprovalStatus
{
    #region Properties
    public string StatusName { get; set; }

    public bool IsSelected { get; set; }
    #endregion
}
