// Stand-in for Xceed.Wpf.Toolkit's CheckComboBox: a WPF ComboBox whose drop-down items are check boxes, so several can be picked.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Each item is shown as a check box (its text from DisplayMemberPath). The checked items are
    /// SelectedItems, or the list given as SelectedItemsOverride when one is set.
    /// SelectedMemberPath names a bool property of the items that starts each check box and is
    /// written back when the user toggles it. Setting SelectedItem (or anything that changes the
    /// combo box's own selection, such as SelectedValue) leaves just that item checked, or none
    /// for null. ItemSelectionChanged is raised for each check or uncheck made by the user.
    /// </summary>
    public class CheckComboBox : ComboBox
    {
        public static readonly DependencyProperty SelectedItemsOverrideProperty = DependencyProperty.Register(
            nameof(SelectedItemsOverride), typeof(IList), typeof(CheckComboBox),
            new PropertyMetadata(null, OnSelectedItemsOverrideChanged));

        public static readonly DependencyProperty SelectedMemberPathProperty = DependencyProperty.Register(
            nameof(SelectedMemberPath), typeof(string), typeof(CheckComboBox),
            new PropertyMetadata(null, (d, e) => ((CheckComboBox)d).CheckItemsMarkedSelected()));

        public static readonly RoutedEvent ItemSelectionChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ItemSelectionChanged), RoutingStrategy.Bubble,
            typeof(System.EventHandler<ItemSelectionChangedEventArgs>), typeof(CheckComboBox));

        private readonly ObservableCollection<object> ownSelectedItems = new ObservableCollection<object>();
        private bool updatingChecks;

        public CheckComboBox()
        {
            ownSelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(OnItemToggled));
            AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(OnItemToggled));
        }

        public event System.EventHandler<ItemSelectionChangedEventArgs> ItemSelectionChanged
        {
            add { AddHandler(ItemSelectionChangedEvent, value); }
            remove { RemoveHandler(ItemSelectionChangedEvent, value); }
        }

        /// <summary>The checked items; the override list when one is set.</summary>
        public IList SelectedItems
        {
            get { return SelectedItemsOverride ?? ownSelectedItems; }
        }

        public IList SelectedItemsOverride
        {
            get { return (IList)GetValue(SelectedItemsOverrideProperty); }
            set { SetValue(SelectedItemsOverrideProperty, value); }
        }

        public string SelectedMemberPath
        {
            get { return (string)GetValue(SelectedMemberPathProperty); }
            set { SetValue(SelectedMemberPathProperty, value); }
        }

        /// <summary>
        /// Each item is wrapped in a plain CheckBox here, while the toolkit's CheckComboBox derives
        /// from its own Selector, not ComboBox, and wraps items in SelectorItem containers.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CheckBox();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CheckBox;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var box = element as CheckBox;
            if (box == null || box == item)
            {
                return;
            }
            SetCheck(box, SelectedItems.Contains(item));
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            CheckItemsMarkedSelected();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var list = SelectedItems;
            list.Clear();
            if (SelectedItem != null)
            {
                list.Add(SelectedItem);
            }
            if (!(list is INotifyCollectionChanged))
            {
                RefreshChecks();
            }
        }

        private void OnItemToggled(object sender, RoutedEventArgs e)
        {
            var box = e.OriginalSource as CheckBox;
            if (updatingChecks || box == null || ItemsControlFromItemContainer(box) != this)
            {
                return;
            }
            object item = ItemContainerGenerator.ItemFromContainer(box);
            bool isChecked = box.IsChecked == true;
            updatingChecks = true;
            try
            {
                if (isChecked && !SelectedItems.Contains(item))
                {
                    SelectedItems.Add(item);
                }
                else if (!isChecked)
                {
                    SelectedItems.Remove(item);
                }
            }
            finally
            {
                updatingChecks = false;
            }
            WriteSelectedMember(item, isChecked);
            // The event arguments carry only the routed event and this control as source. The
            // toolkit's ItemSelectionChangedEventArgs also reports the Item and its IsSelected
            // state.
            RaiseEvent(new ItemSelectionChangedEventArgs(ItemSelectionChangedEvent, this));
        }

        private static void OnSelectedItemsOverrideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = (CheckComboBox)d;
            if (e.OldValue is INotifyCollectionChanged oldList)
            {
                oldList.CollectionChanged -= combo.OnSelectedItemsCollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newList)
            {
                newList.CollectionChanged += combo.OnSelectedItemsCollectionChanged;
            }
            combo.RefreshChecks();
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender == SelectedItems)
            {
                RefreshChecks();
            }
        }

        private void RefreshChecks()
        {
            if (updatingChecks)
            {
                return;
            }
            foreach (object item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is CheckBox box)
                {
                    SetCheck(box, SelectedItems.Contains(item));
                }
            }
        }

        private void SetCheck(CheckBox box, bool isChecked)
        {
            bool wasUpdating = updatingChecks;
            updatingChecks = true;
            try
            {
                box.IsChecked = isChecked;
            }
            finally
            {
                updatingChecks = wasUpdating;
            }
        }

        /// <summary>Adds to SelectedItems every item whose SelectedMemberPath property is true.</summary>
        private void CheckItemsMarkedSelected()
        {
            if (string.IsNullOrEmpty(SelectedMemberPath))
            {
                return;
            }
            foreach (object item in Items)
            {
                if (ReadSelectedMember(item) == true && !SelectedItems.Contains(item))
                {
                    SelectedItems.Add(item);
                }
            }
        }

        private bool? ReadSelectedMember(object item)
        {
            var property = string.IsNullOrEmpty(SelectedMemberPath) || item == null ? null : item.GetType().GetProperty(SelectedMemberPath);
            return property != null && property.CanRead ? property.GetValue(item) as bool? : null;
        }

        private void WriteSelectedMember(object item, bool isChecked)
        {
            var property = string.IsNullOrEmpty(SelectedMemberPath) || item == null ? null : item.GetType().GetProperty(SelectedMemberPath);
            if (property != null && property.CanWrite && (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?)))
            {
                property.SetValue(item, isChecked);
            }
        }
    }
}
