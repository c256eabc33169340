/*
 * Holds one journal entry as a name string paired with a value string.
 */
namespace POSApp.ViewModels.Settings
{
    public class JournalEntry
    {
        public string JournalEntryName { get; set; }
        public string JournalEntryValue { get; set; }
    }
}
