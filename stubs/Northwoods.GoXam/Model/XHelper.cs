// Stand-in for Northwoods GoXam's XHelper: writes and reads data properties as XML attributes, leaving out values equal to a default.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace Northwoods.GoXam.Model
{
    /// <summary>
    /// Each Attribute method returns null (which XElement.Add ignores) when the value equals the
    /// default, so the matching Read with the same default gets it back. Numbers are written in
    /// XML form ("50", "12.5"), a point as "x y" and a list of points as "x1 y1 x2 y2 ...".
    /// </summary>
    public static class XHelper
    {
        public static XAttribute Attribute(XName name, string value, string defaultValue)
        {
            return value == null || value == defaultValue ? null : new XAttribute(name, value);
        }

        public static XAttribute Attribute(XName name, double value, double defaultValue)
        {
            return value.Equals(defaultValue) ? null : new XAttribute(name, XmlConvert.ToString(value));
        }

        public static XAttribute AttributeEnum<T>(XName name, T value, T defaultValue) where T : struct
        {
            return value.Equals(defaultValue) ? null : new XAttribute(name, value.ToString());
        }

        public static string Read(XName name, XElement element, string defaultValue)
        {
            XAttribute attribute = element?.Attribute(name);
            return attribute == null ? defaultValue : attribute.Value;
        }

        public static double Read(XName name, XElement element, double defaultValue)
        {
            XAttribute attribute = element?.Attribute(name);
            return attribute != null && double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                ? value
                : defaultValue;
        }

        public static T ReadEnum<T>(XName name, XElement element, T defaultValue) where T : struct
        {
            XAttribute attribute = element?.Attribute(name);
            return attribute != null && Enum.TryParse(attribute.Value, out T value) ? value : defaultValue;
        }

        internal static XAttribute AttributeKey<TKey>(XName name, TKey value)
        {
            if (value == null || EqualityComparer<TKey>.Default.Equals(value, default(TKey)))
            {
                return null;
            }
            string text = TypeDescriptor.GetConverter(typeof(TKey)).ConvertToInvariantString(value);
            return string.IsNullOrEmpty(text) ? null : new XAttribute(name, text);
        }

        internal static TKey ReadKey<TKey>(XName name, XElement element)
        {
            XAttribute attribute = element?.Attribute(name);
            if (attribute == null)
            {
                return default(TKey);
            }
            try
            {
                return (TKey)TypeDescriptor.GetConverter(typeof(TKey)).ConvertFromInvariantString(attribute.Value);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException)
            {
                return default(TKey);
            }
        }

        internal static XAttribute AttributePoint(XName name, Point value)
        {
            return double.IsNaN(value.X) || double.IsNaN(value.Y)
                ? null
                : new XAttribute(name, XmlConvert.ToString(value.X) + " " + XmlConvert.ToString(value.Y));
        }

        internal static Point ReadPoint(XName name, XElement element)
        {
            List<double> numbers = ReadNumbers(name, element);
            return numbers.Count >= 2 ? new Point(numbers[0], numbers[1]) : new Point(double.NaN, double.NaN);
        }

        internal static XAttribute AttributePoints(XName name, IEnumerable<Point> points)
        {
            if (points == null || !points.Any())
            {
                return null;
            }
            return new XAttribute(name, string.Join(" ", points.Select(p => XmlConvert.ToString(p.X) + " " + XmlConvert.ToString(p.Y))));
        }

        internal static List<Point> ReadPoints(XName name, XElement element)
        {
            List<double> numbers = ReadNumbers(name, element);
            if (element?.Attribute(name) == null)
            {
                return null;
            }
            var points = new List<Point>();
            for (int i = 0; i + 1 < numbers.Count; i += 2)
            {
                points.Add(new Point(numbers[i], numbers[i + 1]));
            }
            return points;
        }

        private static List<double> ReadNumbers(XName name, XElement element)
        {
            var numbers = new List<double>();
            XAttribute attribute = element?.Attribute(name);
            if (attribute != null)
            {
                foreach (string part in attribute.Value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    {
                        numbers.Add(number);
                    }
                }
            }
            return numbers;
        }
    }
}
