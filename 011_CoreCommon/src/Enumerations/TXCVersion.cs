/*
 * One member, TXC21, valued zero and hence the default.
 */
namespace Core.Common.Enumerations
{
    public enum TXCVersion
    {
        TXC21
    }
}
