// Stand-in for the Fluent ribbon library: its GalleryItem, a selectable list item.
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>Item of a ribbon gallery; IsSelected comes from ListBoxItem.</summary>
    public class GalleryItem : ListBoxItem
    {
    }
}
