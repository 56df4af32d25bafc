/*
 * Four move kinds valued zero to three; Single is default.
 */
namespace Core.Common.Enumerations
{
    public enum MoveStopType
    {
        Single,
        Up,
        Down,
        Bottom
    }
}
