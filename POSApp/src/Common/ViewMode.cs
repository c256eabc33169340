namespace POSApp.Common
{
    /// <summary>
    /// How a sheet's context menu is offered: Normal hides the slot actions when no slot is picked.
    /// </summary>
    public enum ViewMode
    {
        Normal
    }
}
