/*
 * Attaches a list of property names to a property; several can be stacked on one property, they
 * are not inherited, and a null list throws at construction.
 */
using System;
using System.Runtime.CompilerServices;

namespace POSApp.Data
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public class NotifyAttribute : Attribute
    {
        public string[] Properties { get; }

        public NotifyAttribute(params string[] properties)
        {
            Properties = properties ?? throw new ArgumentNullException(nameof(properties));
        }
    }
}
