/*
 * Comma is zero and default; Tab is one, the other choice.
 */
namespace Core.Common.Enumerations
{
    public enum TextDelimeter
    {
        Comma,
        Tab
    }
}
