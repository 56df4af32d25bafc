namespace Core.Contract.Helpers
{
    using System;
    using System.IO;
    using Common.Enumerations;
    using Exceptions;
    using ThinkGeo.Core;
    using PointShape = ThinkGeo.Core.PointShape;

    /// <summary>
    /// Provides simple helpers for tab-file.
    /// </summary>
    public static class TabFileHelper
    {
        /// <summary>
        /// Load tab-file with the read-write mode.
        /// </summary>
        /// <param name="filePath">Thetab-file path that want to load.</param>
        /// <param name="tabFileReadWriteMode">Specified which mode want to read or write.</param>
        /// <returns>TabFile layer which loaded with the given file path.</returns>
        public static TabFeatureLayer Load(string filePath, FileAccess tabFileReadWriteMode)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            try
            {
                // An index is built only if one is missing. Any failure is wrapped, with the
                // original message kept for the user.
                TabFeatureLayer.BuildIndexFile(filePath, BuildIndexMode.DoNotRebuild);
            }
            catch (Exception e)
            {
                throw new CoreGenericException(string.Format("There is a problem to build index problem ({0}), please solve the problem and try to load again!", e.Message), Edition.Mapping, e);
            }

            return new TabFeatureLayer(filePath, tabFileReadWriteMode);
        }

        /// <summary>
        /// Get BaseShape type from the feature layer.
        /// </summary>
        /// <param name="sourceFeatureLayer">The source feature layer to take the FDO type.</param>
        /// <param name="extent">The given extent.</param>
        /// <returns>The base shape of the given source layer.</returns>
        public static BaseShape GetFdoType(FeatureLayer sourceFeatureLayer, RectangleShape extent)
        {
            // This first tries the feature with ID "1". A result whose Id is null is taken to mean
            // no such feature exists.
            var feature = sourceFeatureLayer.QueryTools.GetFeatureById("1", ReturningColumnsType.NoColumns);
            if (feature.Id == null)
            {
                // As a fallback, the point at the extent centre is used. For example, the extent
                // (0,0)-(10,20) gives the point (5,10).
                var point = new PointShape((extent.LowerLeftPoint.X + extent.UpperRightPoint.X) / 2, (extent.LowerLeftPoint.Y + extent.UpperRightPoint.Y) / 2);
                // Taking [0] assumes the layer has at least one feature near the point. An empty
                // layer makes this fail.
                feature = sourceFeatureLayer.QueryTools.GetFeaturesNearestTo(point, GeographyUnit.Meter, 1, ReturningColumnsType.NoColumns)[0];
            }

            return feature.GetShape();
        }
    }
}
