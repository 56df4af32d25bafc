/*
 * Converter that keeps only the corners of a bound CornerRadius picked by CornerRadiusMask and
 * sets the others to zero. ProvideValue returns the instance itself, so the converter can be
 * created inline in XAML.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Core.Themes.Converters
{
    public class CornerRadiusMaskConverter : MarkupExtension, IValueConverter
    {
        public CornerRadius CornerRadiusMask { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CornerRadius originalCornerRadius;
            if (value is CornerRadius radius)
            {
                originalCornerRadius = radius;
            }
            else
            {
                return new CornerRadius();
            }

            // A mask corner counts only when it truncates to 1, so 1 and 1.5 keep the corner while
            // 0 or 2 clear it. For example, mask 1,1,0,0 on a radius of 4 gives 4,4,0,0, and input
            // that is not a CornerRadius gives all zeros.
            return new CornerRadius
            {
                TopLeft = (int)CornerRadiusMask.TopLeft == 1 ? originalCornerRadius.TopLeft : 0,
                TopRight = (int)CornerRadiusMask.TopRight == 1 ? originalCornerRadius.TopRight : 0,
                BottomLeft = (int)CornerRadiusMask.BottomLeft == 1 ? originalCornerRadius.BottomLeft : 0,
                BottomRight = (int)CornerRadiusMask.BottomRight == 1 ? originalCornerRadius.BottomRight : 0
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness();
        }
    }
}
