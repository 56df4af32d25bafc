/*
 * Declares the common shape of every map visual: identity, name, extent, visibility and drawing
 * progress, plus a visibility event. Visuals are disposable.
 */
using System;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces
{
    public interface IMapVisual : IDisposable
    {
        string Id { get; set; }

        string DisplayName { get; set; }

        RectangleShape Extent { get; set; }

        bool IsVisible { get; set; }

        int DrawingProgress { get; set; }

        event EventHandler<ItemsChangedEventArgs> VisibilityChanged;
    }
}
