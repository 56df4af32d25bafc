using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Core.Themes.Controls
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);


    /// <summary>
    /// Bit flags that can be combined; All sets the three single bits, 0b111 = 7.
    /// </summary>
    [Flags]
    public enum InheritanceItem
    {
        None = 0,
        Margin = 0b_0000_0001,
        HorizontalAlignment = 0b_0000_0010,
        VerticalAlignment = 0b_0000_0100,
        /// <summary>
        /// Stays 7 only as long as no new single member is added without also adding it here.
        /// </summary>
        All = Margin | HorizontalAlignment | VerticalAlignment
    }
}
