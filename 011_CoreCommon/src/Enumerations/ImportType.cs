/*
 * None is zero and default; five import kinds follow, one to five.
 */
namespace Core.Common.Enumerations
{
    public enum ImportType
    {
        None,
        Origins,
        Destination,
        TrafficMaster,
        InternationalStops,
        PtNetworkCSV
    }
}
