// Replacement for the PointMap map library's visual tree extensions, written for this project from its callers.
using System.Windows;
using System.Windows.Media;

namespace PointMap.Wpf.Extensions
{
    /// <summary>Extensions walking the WPF visual tree.</summary>
    public static class VisualTreeExtensions
    {
        /// <summary>The nearest visual ancestor of type <typeparamref name="T"/>, or null when there is none.</summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    }
}
