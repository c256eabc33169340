namespace POSApp.Data.DataModels.Member
{
    /// <summary>
    /// One active flag; IsSelect notifies so the check-all commands update the bound check boxes.
    /// </summary>
    public class SerializableFlag : Bindable
    {
        public long ID { get; set; }

        public bool IsSelect
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
    }
}
