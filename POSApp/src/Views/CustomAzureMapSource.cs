/*
 * Supplies a Telerik map with tiles from the Azure Maps imagery tile service.
 * CustomAzureMapProvider creates one CustomAzureMapSource, registers it and selects it. The map
 * then asks that source for each tile's address, which GetTile builds by filling a URL template
 * with the zoom, column, row and the shared MapHelper.AzureKey.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Map;

namespace POSApp.Views
{
    internal static class MapHelper
    {
        public static string AzureKey = "YOUR_AZURE_MAPS_SUBSCRIPTION_KEY";
    }

    public class CustomAzureMapSource : TiledMapSource
    {
        private const string UrlFormat = "https://atlas.microsoft.com/map/tile?subscription-key={subscription-key}&api-version=2.1&tilesetId=microsoft.imagery&zoom={zoom}&x={x}&y={y}";

        /// <summary>
        /// Zoom levels run from 1 to 25, with tiles of 256 by 256 pixels.
        /// </summary>
        public CustomAzureMapSource()
            : base(1, 25, 256, 256)
        {
        }

        public override void Initialize()
        {
            // Nothing has to load first, so initialization is reported complete at once.
            base.RaiseInitializeCompleted();
        }

        protected override Uri GetTile(int tileLevel, int tilePositionX, int tilePositionY)
        {
            // The map's tile level is converted to a zoom value before it is put into the URL.
            int zoomLevel = this.ConvertTileToZoomLevel(tileLevel);
            return new Uri(UrlFormat.Replace("{zoom}", zoomLevel.ToString())
                .Replace("{x}", tilePositionX.ToString())
                .Replace("{y}", tilePositionY.ToString())
                .Replace("{subscription-key}", MapHelper.AzureKey));
        }
    }

    public class CustomAzureMapProvider : TiledProvider
    {
        public CustomAzureMapProvider()
        {
            var mapSource = new CustomAzureMapSource();
            MapSources.Add(mapSource.UniqueId, mapSource);
            SetMapSource(mapSource.UniqueId);
        }

        public override ISpatialReference SpatialReference
        {
            // Each read returns a new Mercator projection.
            get { return new MercatorProjection(); }
        }
    }
}
