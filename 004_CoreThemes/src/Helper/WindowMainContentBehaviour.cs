/*
 * Copies size limits stored for the enclosing Window onto the element this behavior is attached
 * to, once that element raises Initialized. Width, height and their minimum and maximum values are
 * each copied only when neither zero nor NaN.
 */
using Core.Themes;
using Microsoft.Xaml.Behaviors;
using PointMap.Wpf.Extensions;
using System;
using System.Windows;

namespace Core.Themes.Helper
{
    public class WindowMainContentBehaviour : Behavior<FrameworkElement>
    {
        public const string WindowContentElementName = "Part_Window_Content";

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Initialized += AssociatedObject_Initialized;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Initialized -= AssociatedObject_Initialized;
            base.OnDetaching();
        }

        private void AssociatedObject_Initialized(object sender, EventArgs e)
        {
            // The bounds come from WindowAssist.GetWindowBound for the Window found with
            // FindParent.
            WindowsBound bound = WindowAssist.GetWindowBound(AssociatedObject.FindParent<Window>());
            if (!IsValueNullOrNaN(bound.Width))
            {
                AssociatedObject.Width = bound.Width;
            }

            if (!IsValueNullOrNaN(bound.Height))
            {
                AssociatedObject.Height = bound.Height;
            }

            if (!IsValueNullOrNaN(bound.MinWidth))
            {
                AssociatedObject.MinWidth = bound.MinWidth;
            }

            if (!IsValueNullOrNaN(bound.MinHeight))
            {
                AssociatedObject.MinHeight = bound.MinHeight;
            }

            if (!IsValueNullOrNaN(bound.MaxWidth))
            {
                AssociatedObject.MaxWidth = bound.MaxWidth;
            }

            if (!IsValueNullOrNaN(bound.MaxHeight))
            {
                AssociatedObject.MaxHeight = bound.MaxHeight;
            }
        }

        /// <summary>
        /// Zero counts as unset alongside NaN, so a stored 0 is never applied; for example, Width
        /// 800 with Height NaN sets only Width.
        /// </summary>
        private bool IsValueNullOrNaN(double value)
        {
            return value == 0 || double.IsNaN(value);
        }
    }
}
