using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace POSApp
{
    /// <summary>
    /// Base class that keeps property values in a dictionary keyed by property name and, through
    /// NotifyAttribute, raises change events for dependent properties too.
    /// </summary>
    public abstract class Bindable : INotifyPropertyChanged
    {
        private readonly ILookup<string, string> _targets;
        private readonly Dictionary<string, object> _properties;
        public event PropertyChangedEventHandler PropertyChanged;

        public Bindable()
        {
            PropertyInfo[] properties = GetType().GetProperties();
            // Maps each property name to every name listed in its Notify attributes. Several
            // attributes on one property add up.
            _targets = properties.SelectMany(p => p.GetCustomAttributes(typeof(NotifyAttribute), false).Cast<NotifyAttribute>().SelectMany(x => x.Properties).Select(n => new KeyValuePair<string, string>(p.Name, n))).ToLookup(x => x.Key, x => x.Value);
            // Seeds the store with DefaultValue values, so a getter returns that value before any
            // set.
            _properties = properties.SelectMany(p => p.GetCustomAttributes(typeof(DefaultValueAttribute), false).Cast<DefaultValueAttribute>().Select(d => new KeyValuePair<string, object>(p.Name, d.Value))).ToDictionary(x => x.Key, x => x.Value);
        }

        // Gets the value of the specified property.
        protected virtual TValue GetPropertyValue<TValue>([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            object result;
            // An unset property without a default returns default(TValue). A stored value type
            // must match TValue exactly: a boxed int read as double throws InvalidCastException.
            return _properties.TryGetValue(propertyName, out result) ? (TValue)result : default(TValue);
        }

        // Sets the value of the specified property.
        protected virtual bool SetPropertyValue<TValue>(TValue value, [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            // An equal value raises no event and returns false.
            if (EqualityComparer<TValue>.Default.Equals(value, this.GetPropertyValue<TValue>(propertyName)))
                return false;
            _properties[propertyName] = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        }
        // Gets the value of the property that the expression names, as in () => Name.
        protected TValue GetPropertyValue<TValue>(Expression<Func<object>> property)
        {
            return GetPropertyValue<TValue>(PropertyName(property));
        }

        // Sets the value of the property that the expression names.
        protected bool SetPropertyValue<TValue>(TValue value, Expression<Func<object>> property)
        {
            return SetPropertyValue(value, PropertyName(property));
        }

        private static string PropertyName(Expression<Func<object>> property)
        {
            // A value-typed property arrives boxed inside a Convert node.
            Expression body = property.Body is UnaryExpression convert ? convert.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            // The delegate is copied so a handler detaching after the null check cannot leave a
            // null to invoke.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged == null)
            {
                return;
            }
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            // Dependents are raised after the property itself, one level only. Targets of targets
            // are not followed.
            foreach (string target in _targets[propertyName])
                propertyChanged(this, new PropertyChangedEventArgs(target));
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    public class NotifyAttribute : Attribute
    {
        // Raise the PropertyChanged event on the specified properties whenever the PropertyChanged event
        // is raised for property to which this attribute has been applied itself.
        public NotifyAttribute(params string[] properties)
        {
            this.Properties = properties ?? throw new ArgumentNullException(nameof(properties));
        }

        // Returns the list of properties notified indirectly.
        public string[] Properties { get; }
    }
}
