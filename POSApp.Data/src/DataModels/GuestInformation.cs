namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One guest of an event booking with the menu choices made for that guest.
    /// </summary>
    public class GuestInformation
    {
        public string GuestNameIdentifier { get; set; }

        public string Remarks { get; set; }

        public long? OptionGroupId { get; set; }

        public long? MenuItemGroupId { get; set; }

        public long? ModifierGroupId { get; set; }

        public long? ModifierChoiceId { get; set; }

        public bool CheckedIn { get; set; }

        public string GuestGroupNumberIdentifier { get; set; }

        public bool EmailSent { get; set; }

        public bool EnableEdit { get; set; }

        public long? MenuId { get; set; }
    }
}
