/*
 * Describes one marker for a Telerik map: a caption, a geographic location, a base zoom level and
 * zoom range, a fill brush and an optional image path. Every property setter stores the value and
 * then raises PropertyChanged with the property's name, so bound map visuals pick up changes made
 * after construction. Both constructors assign through the properties rather than the fields, so
 * each initial value also raises a notification, though no handler can be attached yet at that
 * point.
 */
using POSApp;
using System;
using Telerik.Windows.Controls.Map;
using System.Windows.Media;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Events;
using FileHelpers;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using System.Security.Cryptography;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows.Threading;
using System.Printing;

namespace POSApp.ViewModels
{
    public class MapItem : INotifyPropertyChanged
    {
        /// <summary>
        /// These defaults stand until a constructor runs: NaN zoom level, empty caption,
        /// Location.Empty and ZoomRange.Empty, while the brush and image path start null.
        /// </summary>
        double baseZoomLevel = Double.NaN;
        string caption = String.Empty;
        Location location = Location.Empty;
        SolidColorBrush brush;
        string imageSource;
        ZoomRange zoomRange = ZoomRange.Empty;

        public MapItem(string caption, Location location, double baseZoomLevel, ZoomRange zoomRange, SolidColorBrush color)
        {
            Caption = caption;
            Location = location;
            BaseZoomLevel = baseZoomLevel;
            ZoomRange = zoomRange;
            Brush = color;
        }
        /// <summary>
        /// Same as the five-argument constructor plus an image path; the shorter constructor leaves
        /// ImageSource null.
        /// </summary>
        public MapItem(string caption, Location location, double baseZoomLevel, ZoomRange zoomRange, SolidColorBrush color, string imageSource)
        {
            Caption = caption;
            Location = location;
            BaseZoomLevel = baseZoomLevel;
            ZoomRange = zoomRange;
            Brush = color;
            ImageSource = imageSource;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public double BaseZoomLevel
        {
            get
            {
                return this.baseZoomLevel;
            }
            set
            {
                this.baseZoomLevel = value;
                this.OnPropertyChanged("BaseZoomLevel");
            }
        }
        public SolidColorBrush Brush
        {
            get
            {
                return this.brush;
            }
            set
            {
                this.brush = value;
                this.OnPropertyChanged("Brush");
            }
        }
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
                this.OnPropertyChanged("Caption");
            }
        }
        public Location Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
                this.OnPropertyChanged("Location");
            }
        }
        public string ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
                this.OnPropertyChanged("ImageSource");
            }
        }
        public ZoomRange ZoomRange
        {
            get
            {
                return this.zoomRange;
            }
            set
            {
                this.zoomRange = value;
                this.OnPropertyChanged("ZoomRange");
            }
        }
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, and setters call it on every
        /// assignment whether or not the value changed; the name passed must match the property
        /// name exactly for bindings to refresh.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
