// Stand-in for DotSpatial.Projections: ProjectionInfo over ProjNET, knowing only WGS84, Web Mercator and WGS84 UTM.
using System;
using ProjNet.CoordinateSystems;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        private ProjectionInfo(CoordinateSystem coordinateSystem)
        {
            CoordinateSystem = coordinateSystem;
        }

        internal CoordinateSystem CoordinateSystem { get; }

        /// <summary>
        /// Knows the spherical Mercator (+proj=merc +a=6378137) and WGS84 longlat definitions only.
        /// </summary>
        public static ProjectionInfo FromProj4String(string proj4String)
        {
            var text = proj4String ?? string.Empty;
            if (text.Contains("+proj=merc") && text.Contains("+a=6378137"))
            {
                return new ProjectionInfo(ProjectedCoordinateSystem.WebMercator);
            }

            if (text.Contains("+proj=longlat") && text.Contains("WGS84"))
            {
                return new ProjectionInfo(GeographicCoordinateSystem.WGS84);
            }

            throw new NotSupportedException($"Projection not known here: {proj4String}");
        }

        /// <summary>
        /// Knows EPSG 4326, 3857 (and 900913, 102100) and the WGS84 UTM zones 32601-32660 and 32701-32760 only.
        /// </summary>
        public static ProjectionInfo FromEpsgCode(int epsgCode)
        {
            switch (epsgCode)
            {
                case 4326:
                    return new ProjectionInfo(GeographicCoordinateSystem.WGS84);
                case 3857:
                case 900913:
                case 102100:
                    return new ProjectionInfo(ProjectedCoordinateSystem.WebMercator);
            }

            if (epsgCode > 32600 && epsgCode <= 32660 || epsgCode > 32700 && epsgCode <= 32760)
            {
                return new ProjectionInfo(ProjectedCoordinateSystem.WGS84_UTM(epsgCode % 100, epsgCode < 32700));
            }

            throw new NotSupportedException($"EPSG code not known here: {epsgCode}");
        }
    }
}
