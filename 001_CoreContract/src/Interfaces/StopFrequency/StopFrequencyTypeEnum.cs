/*
 * Chooses how stop frequency is grouped: 0 for ByService and 1 for ByCombinedStops.
 */
namespace Core.Contract.Interfaces.StopFrequency
{
    public enum StopFrequencyTypeEnum
    {
        ByService = 0,
        ByCombinedStops = 1
    }
}
