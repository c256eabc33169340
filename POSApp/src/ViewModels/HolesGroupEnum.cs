namespace POSApp.ViewModels
{
    /// <summary>
    /// The tee sheet hole group codes a booking is made on (its HoleGroup number).
    /// </summary>
    public enum HolesGroupEnum
    {
        FRONT = 1,
        BACK = 2,
        MIDDLE = 3
    }
}
