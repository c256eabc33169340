namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The ExtData XML of a Sound Payments reply, read as JSON; its root element is extData.
    /// </summary>
    public class SoundPaymentsExtData
    {
        public SoundPaymentsExtDataDetail extData { get; set; }
    }

    public class SoundPaymentsExtDataDetail
    {
        public string PLNameOnCard { get; set; }
    }
}
