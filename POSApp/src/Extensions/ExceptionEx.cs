/*
 * Extension helpers. ToDetailedString renders an exception as indented "Name: value" text and
 * recurses into any property that holds another exception; ExceptionOptions carries the indent
 * width, the current depth and whether null or empty values are skipped. SystemExtensions adds
 * membership tests, digit filtering and a character-level GUID format check.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace POSApp.Extensions
{
    public struct ExceptionOptions
    {
        /// <summary>
        /// The defaults start at depth 0, indent 4 spaces per level and skip null values.
        /// </summary>
        public static readonly ExceptionOptions Default = new ExceptionOptions
        {
            CurrentIndentLevel = 0,
            IndentSpaces = 4,
            OmitNullProperties = true
        };

        /// <summary>
        /// Width is IndentSpaces × CurrentIndentLevel; for example, 4 spaces at level 2 gives 8
        /// spaces.
        /// </summary>
        internal string Indent => new string(' ', IndentSpaces * CurrentIndentLevel);

        internal int CurrentIndentLevel { get; set; }

        public int IndentSpaces { get; set; }

        public bool OmitNullProperties { get; set; }

        /// <summary>
        /// Copies the width and null policy from the outer options and sets only the depth, so
        /// nested exceptions keep the caller's settings.
        /// </summary>
        internal ExceptionOptions(ExceptionOptions options, int currentIndent)
        {
            CurrentIndentLevel = currentIndent;
            IndentSpaces = options.IndentSpaces;
            OmitNullProperties = options.OmitNullProperties;
        }
    }

    public static class ExceptionExtensions
    {
        public static string ToDetailedString(this Exception exception)
        {
            return ToDetailedString(exception, ExceptionOptions.Default);
        }

        /// <summary>
        /// The exception's type and each public property as "Name: value" lines, the inner
        /// exception indented one level deeper.
        /// </summary>
        public static string ToDetailedString(this Exception exception, ExceptionOptions options)
        {
            if (exception == null)
                return string.Empty;
            var builder = new StringBuilder();
            builder.AppendLine(options.Indent + "Type: " + exception.GetType().FullName);
            // Properties are ordered by name, so the output order is alphabetical after the
            // leading Type line.
            foreach (PropertyInfo property in exception.GetType().GetProperties().OrderBy(p => p.Name))
            {
                // Indexers are skipped, because GetValue without index arguments cannot read them.
                if (property.GetIndexParameters().Length > 0)
                    continue;
                object value = property.GetValue(exception, null);
                if (value == null && options.OmitNullProperties)
                    continue;
                // Any exception-valued property, not just InnerException, is written one level
                // deeper; with the defaults, its lines get 4 extra spaces.
                if (value is Exception inner)
                {
                    builder.AppendLine(options.Indent + property.Name + ":");
                    builder.Append(inner.ToDetailedString(new ExceptionOptions(options, options.CurrentIndentLevel + 1)));
                }
                else if (value is System.Collections.IDictionary dictionary)
                {
                    // Under the same option, an empty dictionary such as an unused Data collection
                    // is omitted; a non-empty one is written as JSON.
                    if (dictionary.Count == 0 && options.OmitNullProperties)
                        continue;
                    builder.AppendLine(options.Indent + property.Name + ": " + JsonConvert.SerializeObject(dictionary));
                }
                else
                {
                    // Concatenation uses the value's ToString. A null value kept because
                    // OmitNullProperties is false prints as an empty string after the colon.
                    builder.AppendLine(options.Indent + property.Name + ": " + value);
                }
            }
            return builder.ToString();
        }
    }

    public static class SystemExtensions
    {
        /// <summary>
        /// Compares with string.Equals, which is ordinal and case-sensitive. A null s matches
        /// nothing, but the elements of values must be non-null, since Equals is called on each of
        /// them.
        /// </summary>
        public static bool In(this string s, params string[] values)
        {
            return values.Any(x => x.Equals(s));
        }

        /// <summary>
        /// Uses Enumerable.Contains with the default equality comparer for T.
        /// </summary>
        public static bool In<T>(this T t, params T[] values)
        {
            return values.Contains(t);
        }

        /// <summary>
        /// Null or empty input is returned unchanged. char.IsNumber also accepts non-ASCII numeric
        /// characters, not only 0–9; for example, "(555) 123-4567" becomes "5551234567".
        /// </summary>
        public static string RemoveNonNumeric(this string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                var chars = new char[s.Length];
                var length = 0;
                foreach (var myChar in s)
                {
                    if (char.IsNumber(myChar))
                    {
                        chars[length++] = myChar;
                    }
                }

                if (length == 0)
                {
                    s = string.Empty;
                }
                else if (chars.Length != length)
                {
                    s = new string(chars, 0, length);
                }
            }

            return s;
        }

        public static bool IsGuid(this string subject)
        {
            if (string.IsNullOrEmpty(subject)) return false;

            // Surrounding whitespace is ignored before the length checks.
            subject = subject.Trim();

            if (subject.Length == 0) return false;

            // Accepts only two shapes: 36 characters, or 38 characters wrapped in braces with "}"
            // at the end.
            var valid = '{' == subject[0] ? 38 == subject.Length && '}' == subject[37] : 36 == subject.Length;

            if (valid)
            {
                var offset = '{' == subject[0] ? 1 : 0;
                // Hyphens must sit at positions 8, 13, 18 and 23 of the 8-4-4-4-12 layout, each
                // shifted by one when there is a leading brace.
                valid = '-' == subject[offset + 8] && '-' == subject[offset + 13] && '-' == subject[offset + 18] &&
                        '-' == subject[offset + 23];

                if (valid)
                {
                    // For the braced form, len is 37, so the loop checks indices 1 through 36 and
                    // skips both braces; the unbraced form checks indices 0 through 35.
                    var len = subject.Length - offset;

                    for (var i = offset; i < len; ++i)
                    {
                        var ch = subject[i];

                        valid = 'A' <= ch && 'F' >= ch ||
                                'a' <= ch && 'f' >= ch ||
                                '0' <= ch && '9' >= ch ||
                                '-' == ch;

                        if (!valid) break;
                    }
                }
            }

            return valid;
        }
    }
}
