/*
 * Selects the whole text whenever the box receives focus and marks the event handled.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace Core.Themes.Controls
{
    public class PublishTextBox : RichTextBox
    {
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            base.SelectAll();
            e.Handled = true;
        }
    }
}
