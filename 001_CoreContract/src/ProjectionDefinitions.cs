/*
 * Provides EPSG codes and projection strings for map layers, choosing the WMS code from the live
 * map type settings.
 */
using Core.Contract.Setting.WMSMapSetting;
using ThinkGeo.Core;

namespace Core.Contract
{
    public static class ProjectionDefinitions
    {
        public const int Wgs84 = 4326;
        public const int GoogleBingProjectionId = 3857;

        /// <summary>
        /// Reads the current settings on every access: a CustomMap background gives 4326, and any
        /// other map type gives 3857.
        /// </summary>
        public static int WmsProjectionId =>
            ApplicationLifeTimeService.CurrentSettings.MapTypeSettings.BackgroundMapType == MapType.CustomMap
                ? Wgs84
                : GoogleBingProjectionId;

        /// <summary>
        ///     Google/Bing assume web mercator
        /// </summary>
        public const string GoogleBingProjectionString = "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext  +no_defs";

        public static string GetEpsgString(int srid)
        {
            return Projection.GetProjStringByEpsgSrid(srid);
        }
    }
}
