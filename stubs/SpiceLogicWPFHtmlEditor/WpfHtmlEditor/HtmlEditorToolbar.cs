// Stand-in for SpiceLogic WpfHtmlEditor's toolbar (the editor's Toolbar2): a WPF ToolBar that views add buttons to.
using System.Windows.Controls;

namespace SpiceLogic.WpfHtmlEditor
{
    public class HtmlEditorToolbar
    {
        internal HtmlEditorToolbar()
        {
        }

        public ToolBar ToolBar { get; } = new ToolBar();
    }
}
