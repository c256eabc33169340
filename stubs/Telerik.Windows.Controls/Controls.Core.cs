// Stand-in for Telerik UI for WPF: windows, commands, helpers and shared event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>A plain window; Alert shows a message box.</summary>
    public class RadWindow : Window
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(object), typeof(RadWindow),
            new PropertyMetadata(null, (d, e) => ((Window)d).Title = e.NewValue?.ToString()));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        public bool CanClose { get; set; } = true;

        /// <summary>
        /// CanMove is only stored, so the window can still be dragged; Telerik's RadWindow cannot
        /// be moved when it is false.
        /// </summary>
        public bool CanMove { get; set; } = true;

        public bool IsResizable
        {
            get => ResizeMode != ResizeMode.NoResize;
            set => ResizeMode = value ? ResizeMode.CanResize : ResizeMode.NoResize;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!CanClose) e.Cancel = true;
        }

        public static IList<RadWindow> GetAllWindows() =>
            Application.Current?.Windows.OfType<RadWindow>().ToList() ?? new List<RadWindow>();

        public static void Alert(object content) => MessageBox.Show(TextOf(content));

        public static void Alert(Window owner, object content)
        {
            if (owner == null) Alert(content);
            else MessageBox.Show(owner, TextOf(content));
        }

        /// <summary>
        /// Content reaches the message box only as text. A TextBlock gives its Text, and anything
        /// else gives its ToString, so other elements show as their type name. Telerik's Alert puts
        /// the content itself into its dialog.
        /// </summary>
        internal static string TextOf(object content) => content is TextBlock block ? block.Text : content?.ToString() ?? string.Empty;
    }

    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
        public SelectionChangeEventArgs(RoutedEvent routedEvent, IList addedItems) : base(routedEvent)
        {
            AddedItems = addedItems ?? new object[0];
        }

        public IList AddedItems { get; }
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute) : this(execute, null) { }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add => CommandManager.RequerySuggested += value; remove => CommandManager.RequerySuggested -= value; }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute?.Invoke(parameter);
    }

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression) =>
            OnPropertyChanged((propertyExpression.Body as MemberExpression)?.Member.Name);
    }

    /// <summary>Themes are not part of the stand-in: changing the theme does nothing.</summary>
    public static class StyleManager
    {
        public static void ChangeTheme(ResourceDictionary resources, string themeName) { }
    }

    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }

        public static void AddRange(this IList list, IEnumerable items)
        {
            foreach (var item in items) list.Add(item);
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var pending = new Queue<DependencyObject>();
            pending.Enqueue(element);
            while (pending.Count > 0)
            {
                var current = pending.Dequeue();
                int count = current is Visual || current is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(current) : 0;
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    if (child is T match) yield return match;
                    pending.Enqueue(child);
                }
            }
        }
    }

    public static class ParentOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var current = element == null ? null : Parent(element);
            while (current != null && !(current is T)) current = Parent(current);
            return current as T;
        }

        private static DependencyObject Parent(DependencyObject element) =>
            element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
    }
}
