namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The design an event screen is shown in; golf takes the resource from ResourceManagerData.
    /// </summary>
    public enum ViewDesignType
    {
        golf
    }
}
