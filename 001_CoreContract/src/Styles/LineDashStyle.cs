/*
 * Serializable line dash patterns; Solid is zero and the others number upward.
 */
namespace Core.Contract.Styles
{
    [System.Serializable]
    public enum LineDashStyle
    {
        Solid = 0, Dot, Dash, DashDot, DashDotDot
    }
}
