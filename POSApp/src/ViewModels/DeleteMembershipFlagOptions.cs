namespace POSApp.ViewModels
{
    /// <summary>
    /// Which membership flags are deleted before a split payment is placed. None (the default)
    /// deletes nothing, so the flags are still validated.
    /// </summary>
    public enum DeleteMembershipFlagOptions
    {
        None,
        DeleteAll,
        DeleteFlagsOnlyWithNotEnoughBalance,
        DeleteFlagsWithSelection
    }
}
