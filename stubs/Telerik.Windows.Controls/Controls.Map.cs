// Stand-in for Telerik UI for WPF: a map control that keeps its provider, centre and zoom without drawing tiles.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Map;

namespace Telerik.Windows.Controls
{
    public class RadMap : Control
    {
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
            nameof(Center), typeof(Location), typeof(RadMap), new FrameworkPropertyMetadata(Location.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(RadMap), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ProviderProperty = DependencyProperty.Register(
            nameof(Provider), typeof(MapProviderBase), typeof(RadMap));

        public Location Center { get => (Location)GetValue(CenterProperty); set => SetValue(CenterProperty, value); }

        public double ZoomLevel { get => (double)GetValue(ZoomLevelProperty); set => SetValue(ZoomLevelProperty, value); }

        public MapProviderBase Provider { get => (MapProviderBase)GetValue(ProviderProperty); set => SetValue(ProviderProperty, value); }
    }
}

namespace Telerik.Windows.Controls.Map
{
    public struct Location
    {
        public static readonly Location Empty = new Location(double.NaN, double.NaN);

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    /// <summary>The zoom levels at which a map item shows; Empty sets no limits.</summary>
    public struct ZoomRange
    {
        public static readonly ZoomRange Empty = new ZoomRange();
    }

    public interface ISpatialReference { }

    public class MercatorProjection : ISpatialReference { }

    /// <summary>A source of map tiles, identified by UniqueId.</summary>
    public abstract class TiledMapSource
    {
        private readonly int tileWidth;

        protected TiledMapSource(int minZoomLevel, int maxZoomLevel, int tileWidth, int tileHeight)
        {
            this.tileWidth = tileWidth;
        }

        public string UniqueId { get; } = Guid.NewGuid().ToString();

        public virtual void Initialize() => RaiseInitializeCompleted();

        protected void RaiseInitializeCompleted() { }

        /// <summary>Tile levels count from the tile size: a 256-pixel tile at level 8 is zoom level 0.</summary>
        protected int ConvertTileToZoomLevel(int tileLevel) => tileLevel - (int)Math.Log(tileWidth, 2);

        protected abstract Uri GetTile(int tileLevel, int tilePositionX, int tilePositionY);
    }

    public abstract class MapProviderBase
    {
        public abstract ISpatialReference SpatialReference { get; }
    }

    /// <summary>A provider of tiled sources; one of them is the active source.</summary>
    public abstract class TiledProvider : MapProviderBase
    {
        protected Dictionary<string, TiledMapSource> MapSources { get; } = new Dictionary<string, TiledMapSource>();

        protected void SetMapSource(string uniqueId)
        {
            if (MapSources.TryGetValue(uniqueId, out var source))
                source.Initialize();
        }
    }
}
