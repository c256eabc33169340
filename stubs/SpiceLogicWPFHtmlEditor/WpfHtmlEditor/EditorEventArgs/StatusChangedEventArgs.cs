// Stand-in for SpiceLogic WpfHtmlEditor's StatusChangedEventArgs: the arguments of the editor's StatusChanged event.
using System;

namespace SpiceLogic.WpfHtmlEditor.EditorEventArgs
{
    public class StatusChangedEventArgs : EventArgs
    {
    }
}
