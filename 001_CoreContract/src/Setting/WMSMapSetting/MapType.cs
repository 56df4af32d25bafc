/*
 * Kinds of map source; None is zero and the others number upward from one.
 */
namespace Core.Contract.Setting.WMSMapSetting
{
    public enum MapType
    {
        None = 0, GoogleMap, BingMap, CustomMap, OpenStreetMap, OsDataHub
    }
}
