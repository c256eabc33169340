// Stand-in for Prism 4 (Microsoft.Practices.Prism): a region shown by a ContentControl (one active view) or an ItemsControl (all views).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    internal sealed class Region : IRegion
    {
        private readonly ObservableCollection<object> views = new ObservableCollection<object>();
        private readonly List<object> activeViews = new List<object>();
        private readonly Dictionary<string, object> namedViews = new Dictionary<string, object>();
        private readonly ContentControl contentHost;
        private readonly IRegionManager regionManager;

        public Region(FrameworkElement host, IRegionManager regionManager)
        {
            this.regionManager = regionManager;
            contentHost = host as ContentControl;
            if (host is ItemsControl itemsHost)
                itemsHost.ItemsSource = views;
        }

        public IEnumerable<object> ActiveViews
        {
            get { return activeViews.ToArray(); }
        }

        public void Add(object view)
        {
            Add(view, null);
        }

        /// <summary>
        /// A view already in the region is not added twice. The view gets this region's manager
        /// unless it has one, so regions inside it find a manager. In an ItemsControl region every
        /// view is active; in a ContentControl region the view shows once it is activated.
        /// </summary>
        public void Add(object view, string viewName)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            if (viewName != null)
            {
                if (namedViews.ContainsKey(viewName))
                    throw new InvalidOperationException("The region already has a view named '" + viewName + "'.");
                namedViews.Add(viewName, view);
            }
            if (views.Contains(view))
                return;
            if (view is DependencyObject element && RegionManager.GetRegionManager(element) == null)
                RegionManager.SetRegionManager(element, regionManager);
            views.Add(view);
            if (contentHost == null)
                activeViews.Add(view);
        }

        /// <summary>Removing a view that is not in the region does nothing.</summary>
        public void Remove(object view)
        {
            if (!views.Remove(view))
                return;
            activeViews.Remove(view);
            foreach (string name in namedViews.Where(pair => pair.Value == view).Select(pair => pair.Key).ToList())
                namedViews.Remove(name);
            if (view is DependencyObject element && RegionManager.GetRegionManager(element) == regionManager)
                element.ClearValue(RegionManager.RegionManagerProperty);
            ShowActiveView();
        }

        /// <summary>In a ContentControl region the view replaces the active one.</summary>
        public void Activate(object view)
        {
            if (!views.Contains(view))
                throw new ArgumentException("The region does not contain the view.", nameof(view));
            if (contentHost == null)
                return;
            activeViews.Clear();
            activeViews.Add(view);
            ShowActiveView();
        }

        public object GetView(string viewName)
        {
            return namedViews.TryGetValue(viewName, out object view) ? view : null;
        }

        private void ShowActiveView()
        {
            if (contentHost != null)
                contentHost.Content = activeViews.FirstOrDefault();
        }
    }
}
