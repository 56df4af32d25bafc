/*
 * Names the two background modes: default and non-default.
 */
namespace Core.Themes
{
    public enum BackgroundModeEnum
    {
        Default,
        NonDefault
    }
}
