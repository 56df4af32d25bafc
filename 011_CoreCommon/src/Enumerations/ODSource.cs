/*
 * One member, DrawnPoints, valued zero and hence the default.
 */
namespace Core.Common.Enumerations
{
    public enum ODSource
    {
        DrawnPoints
    }
}
