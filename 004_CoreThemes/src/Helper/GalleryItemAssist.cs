/*
 * Attached properties for Fluent GalleryItem elements: IsSelectableOnRightClick hooks a
 * right-click handler that selects the item, while IsOpened and OpenedItem are plain stored values
 * with no callbacks.
 */
using Fluent;
using System.Windows;

namespace Core.Themes.Helper
{
    public static class GalleryItemAssist
    {
        public static readonly DependencyProperty IsSelectableOnRightClickProperty =
            DependencyProperty.RegisterAttached("IsSelectableOnRightClick",
                typeof(bool),
                typeof(GalleryItemAssist),
                new PropertyMetadata(false, (o, args) =>
                {
                    AttachRightClick((bool)args.NewValue, o as GalleryItem);
                }));

        public static bool GetIsSelectableOnRightClick(DependencyObject element)
        {
            return (bool)element.GetValue(IsSelectableOnRightClickProperty);
        }

        /// <summary>
        /// The value parameter is object, but the property is registered as bool, so SetValue
        /// rejects any other runtime type.
        /// </summary>
        public static void SetIsSelectableOnRightClick(DependencyObject element, object value)
        {
            element.SetValue(IsSelectableOnRightClickProperty, value);
        }

        /// <summary>
        /// Only a true value attaches anything, and a handler is added on each such call. The
        /// handler sets IsSelected on the tunneling preview right-button press, which runs before
        /// the item's own bubbling mouse handlers.
        /// </summary>
        public static void AttachRightClick(bool isSelectable, GalleryItem galleryItem)
        {
            if (isSelectable)
            {
                galleryItem.PreviewMouseRightButtonDown += (sender, args) =>
                {
                    galleryItem.IsSelected = true;
                };
            }
        }

        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.RegisterAttached(
            "IsOpened",
            typeof(bool),
            typeof(GalleryItemAssist),
            new PropertyMetadata(false));

        public static bool GetIsOpened(DependencyObject element)
        {
            return (bool)element.GetValue(IsOpenedProperty);
        }

        public static void SetIsOpened(DependencyObject element, bool value)
        {
            element.SetValue(IsOpenedProperty, value);
        }

        /// <summary>
        /// Holds any object, null by default; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty OpenedItemProperty = DependencyProperty.RegisterAttached(
            "OpenedItem",
            typeof(object),
            typeof(GalleryItemAssist),
            new PropertyMetadata(null));

        public static object GetOpenedItem(DependencyObject element)
        {
            return element.GetValue(OpenedItemProperty);
        }

        public static void SetOpenedItem(DependencyObject element, object value)
        {
            element.SetValue(OpenedItemProperty, value);
        }
    }
}
