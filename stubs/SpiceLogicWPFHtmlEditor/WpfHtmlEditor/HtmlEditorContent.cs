// Stand-in for SpiceLogic WpfHtmlEditor's content operations (the editor's Content): inserts HTML into the edited body.
using System.Windows.Controls;

namespace SpiceLogic.WpfHtmlEditor
{
    public class HtmlEditorContent
    {
        private readonly TextBox bodyBox;

        internal HtmlEditorContent(TextBox bodyBox)
        {
            this.bodyBox = bodyBox;
        }

        /// <summary>
        /// Puts the HTML at the caret, replacing any selected text. When selectInserted is true the
        /// inserted HTML is left selected; otherwise the caret moves after it.
        /// </summary>
        public void InsertHtml(string html, bool selectInserted)
        {
            html = html ?? string.Empty;
            int start = bodyBox.SelectionStart;
            bodyBox.SelectedText = html;
            if (selectInserted)
            {
                bodyBox.Select(start, html.Length);
            }
            else
            {
                bodyBox.Select(start + html.Length, 0);
            }
        }
    }
}
