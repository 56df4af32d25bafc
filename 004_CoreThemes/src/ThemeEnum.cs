/*
 * Lists the selectable themes; each Description attribute holds its display text.
 */
using System.ComponentModel;

namespace Core.Themes
{
    public enum ThemeEnum
    {
        [Description("Light")]
        Light,
        [Description("Dark")]
        Dark,
        [Description("High Contrast")]
        HighContrast

    }
}
