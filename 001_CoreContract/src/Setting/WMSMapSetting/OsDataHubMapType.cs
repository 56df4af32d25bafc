/*
 * Values are two, four and six; zero, the enum default, names no member.
 */
namespace Core.Contract.Setting.WMSMapSetting
{
    public enum OsDataHubMapType
    {
        Light = 2,
        Outdoor = 4,
        Road = 6,
    }
}
