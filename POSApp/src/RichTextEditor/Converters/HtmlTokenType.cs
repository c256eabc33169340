/*
 * Names the token kinds an HTML tokenizer reports, from tag parts through text and comments to end
 * of input.
 */
using System.Windows;
using System.Windows.Markup;
namespace RichTextEditor.Converters
{
    enum HtmlTokenType
    {
        OpeningTagStart, ClosingTagStart, TagEnd, EmptyTagEnd, EqualSign, Name, Atom, Text, Comment, EOF
    }
}
