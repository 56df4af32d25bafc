/*
 * Level2 through Level5 hold values zero to three, not their numbers.
 */
namespace Core.Common.Enumerations
{
    public enum ZoomLevel
    {
        Level2,
        Level3,
        Level4,
        Level5
    }
}
