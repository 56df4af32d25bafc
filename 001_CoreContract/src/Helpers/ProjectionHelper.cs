/*
 * Turns projection arguments into a ProjectionConverter, or null when no reprojection is needed,
 * and maps EPSG ids to proj strings.
 */
using Core.Contract.Params;
using ThinkGeo.Core;

namespace Core.Contract.Helpers
{
    public static class ProjectionHelper
    {
        public static ProjectionConverter GetProj4Projection(ProjectionArgs projectionArgs)
        {
            // Callers must handle the null result when no projection has to be applied.
            if (projectionArgs.DontNeedProjectionApply())
                return null;
            return new ProjectionConverter(projectionArgs.InternalProjection, projectionArgs.ExternalProjection);
        }

        private static string GetEpsg(int projectionId)
        {
            // Ids 4326 and 3857 get fixed strings; any other id is looked up through
            // Projection.GetProjStringByEpsgSrid.
            switch (projectionId)
            {
                case 4326:
                    return Projection.GetWgs84ProjString();

                case 3857:
                    return "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext  +no_defs";

                default:
                    return Projection.GetProjStringByEpsgSrid(projectionId);
            }
        }
    }
}
