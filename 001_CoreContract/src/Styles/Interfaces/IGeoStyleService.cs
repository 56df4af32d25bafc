/*
 * Maps a Style to ThinkGeo drawing and label styles and builds zoom level sets, with tile size
 * defaulting to 256.
 */
using Core.Contract.Interfaces;
using ThinkGeo.Core;

namespace Core.Contract.Styles.Interfaces
{
    public interface IGeoStyleService
    {
        ZoomLevelSet GetZoomLevelSet(IStylable source, int tileSize = 256);

        ThinkGeo.Core.Style GetThinkGeoStyle(Style style);

        TextStyle GetThinkGeoLabelStyle(Style style);
    }
}
