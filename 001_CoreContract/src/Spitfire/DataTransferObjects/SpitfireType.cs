/*
 * Four kinds numbered zero to three; Origin is the default value.
 */
namespace Core.Contract.Spitfire.DataTransferObjects
{
    public enum SpitfireType
    {
        Origin = 0, Destination = 1, RoadNetwork = 2, PTNetwork = 3
    }
}
