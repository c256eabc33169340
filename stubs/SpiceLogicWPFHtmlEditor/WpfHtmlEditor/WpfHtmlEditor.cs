// Stand-in for SpiceLogic's WpfHtmlEditor: edits the HTML source of a document in a plain text box under a toolbar.
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SpiceLogic.WpfHtmlEditor.EditorEventArgs;

namespace SpiceLogic.WpfHtmlEditor
{
    /// <summary>
    /// There is no WYSIWYG view: the text box holds the inner HTML of the document's body, and
    /// DocumentHtml wraps it in the rest of the last document that was set (or a bare
    /// html/body shell). Views add their own buttons to Toolbar2.ToolBar, insert HTML at the
    /// caret through Content.InsertHtml, and get HtmlChanged after every edit.
    /// </summary>
    public class WpfHtmlEditor : Control
    {
        private static readonly Regex BodyPattern = new Regex(
            @"(<body\b[^>]*>)(.*)(</body\s*>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly DockPanel root = new DockPanel();
        private readonly TextBox bodyBox = new TextBox
        {
            AcceptsReturn = true,
            AcceptsTab = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        };

        private string documentStart = "<html><head></head><body>";
        private string documentEnd = "</body></html>";

        public WpfHtmlEditor()
        {
            Toolbar2 = new HtmlEditorToolbar();
            Content = new HtmlEditorContent(bodyBox);
            var tray = new ToolBarTray();
            tray.ToolBars.Add(Toolbar2.ToolBar);
            DockPanel.SetDock(tray, Dock.Top);
            root.Children.Add(tray);
            root.Children.Add(bodyBox);
            AddVisualChild(root);
            AddLogicalChild(root);
            bodyBox.TextChanged += (s, e) => HtmlChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised after every change of the HTML.</summary>
        public event EventHandler HtmlChanged;

#pragma warning disable CS0067 // The stand-in has no status bar and no FTP upload, so these are never raised.
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public event RoutedEventHandler FTPUpload_Completed;
#pragma warning restore CS0067

        /// <summary>The toolbar that views extend with their own buttons.</summary>
        public HtmlEditorToolbar Toolbar2 { get; }

        /// <summary>Editing operations on the document.</summary>
        public HtmlEditorContent Content { get; }

        /// <summary>The inner HTML of the body.</summary>
        public string BodyHtml
        {
            get { return bodyBox.Text; }
            set { bodyBox.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// The whole document. Setting it keeps everything around the body for later reads; a
        /// value without a body element is taken as the body itself.
        /// </summary>
        public string DocumentHtml
        {
            get { return documentStart + bodyBox.Text + documentEnd; }
            set
            {
                var match = BodyPattern.Match(value ?? string.Empty);
                if (match.Success)
                {
                    documentStart = value.Substring(0, match.Groups[2].Index);
                    documentEnd = value.Substring(match.Groups[3].Index);
                    bodyBox.Text = match.Groups[2].Value;
                }
                else
                {
                    documentStart = "<html><head></head><body>";
                    documentEnd = "</body></html>";
                    bodyBox.Text = value ?? string.Empty;
                }
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override System.Collections.IEnumerator LogicalChildren
        {
            get { return new object[] { root }.GetEnumerator(); }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            root.Measure(constraint);
            return root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
