namespace POSApp.ViewModels
{
    /// <summary>
    /// Names of the environments the program can run against, as CommonFunctions.GetEnvironment
    /// returns them.
    /// </summary>
    public enum EnvironmentName
    {
        CC25
    }
}
