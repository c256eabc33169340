/*
 * Wraps one note string in a bindable object for list display.
 */
namespace POSApp.ViewModels
{
    public class NotesList:Bindable
    {
        public string Note { get; set; }
    }
}
