// Stand-in for Prism 4 (Microsoft.Practices.Prism): holds regions, and creates them from hosts marked with the RegionName attached property.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A host marked with RegionName becomes a region of the first region manager found on it or
    /// its ancestors (the bootstrapper sets one on the shell, and each view added to a region gets
    /// its region's manager). Hosts whose manager cannot be found yet are retried whenever Regions
    /// is read, UpdateRegions is called or the host is loaded. A ContentControl host shows its
    /// active view; an ItemsControl host shows all its views, which are all active.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly List<WeakReference> pendingHosts = new List<WeakReference>();

        private readonly RegionCollection regions = new RegionCollection();

        public IRegionCollection Regions
        {
            get
            {
                UpdateRegions();
                return regions;
            }
        }

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject element)
        {
            return (IRegionManager)element.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject element, IRegionManager value)
        {
            element.SetValue(RegionManagerProperty, value);
        }

        /// <summary>Creates the regions of every waiting host whose region manager can now be found.</summary>
        public static void UpdateRegions()
        {
            foreach (WeakReference reference in pendingHosts.ToArray())
            {
                var host = (FrameworkElement)reference.Target;
                if (host == null || TryCreateRegion(host))
                    pendingHosts.Remove(reference);
            }
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (!(element is ContentControl) && !(element is ItemsControl))
                throw new InvalidOperationException("A region host must be a ContentControl or an ItemsControl, not " + element.GetType().FullName + ".");
            var host = (FrameworkElement)element;
            if (TryCreateRegion(host))
                return;
            pendingHosts.Add(new WeakReference(host));
            host.Loaded += OnHostLoaded;
        }

        private static void OnHostLoaded(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).Loaded -= OnHostLoaded;
            UpdateRegions();
        }

        /// <summary>A later host with the same name replaces the earlier region in that manager.</summary>
        private static bool TryCreateRegion(FrameworkElement host)
        {
            if (!(FindRegionManager(host) is RegionManager manager))
                return false;
            manager.regions.Register(GetRegionName(host), new Region(host, manager));
            return true;
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (DependencyObject node = element; node != null; node = LogicalTreeHelper.GetParent(node) ?? (node is Visual ? VisualTreeHelper.GetParent(node) : null))
            {
                IRegionManager manager = GetRegionManager(node);
                if (manager != null)
                    return manager;
            }
            return null;
        }
    }
}
