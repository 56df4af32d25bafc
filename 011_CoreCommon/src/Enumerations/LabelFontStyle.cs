/*
 * Sequential values zero to four, not bit flags: Bold|Italic equals Underline.
 */
namespace Core.Common.Enumerations
{
    public enum LabelFontStyle
    {
        Regular,
        Bold,
        Italic,
        Underline,
        Strikeout
    }
}
