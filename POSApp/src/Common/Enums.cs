/*
 * Declares single-member enums for API, response and HTTP status values. Alongside them are
 * reflection helpers that read an enum value's Description attribute, turn a value into an int
 * through its name, or parse a name into an enum.
 */
using System;
using System.Reflection;

namespace POSApp.Common
{
    public class Enums
    {
        /// <summary>
        /// The Status of a POS API answer.
        /// </summary>
        public enum APIResponseStatus
        {
            Success = 1
        }

        public enum ResponseModelStatus
        {
            Error = 0
        }

        public enum HttpStatusCode
        {
            Error = 0
        }
    }

    public class EnumDetails
    {
        public static string GetEnumDescription(Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());

            var attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(
                    typeof(System.ComponentModel.DescriptionAttribute), false);

            // Without a DescriptionAttribute, the member name from ToString is returned instead.
            return attributes != null && attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// A value with no name in T makes GetName return null, and Parse then throws.
        /// </summary>
        public static int GetEnumValue<T>(Enum enumValue)
        {
            return (int)Enum.Parse(typeof(T), Enum.GetName(typeof(T), enumValue));
        }

        public static T GetEnumFromString<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
