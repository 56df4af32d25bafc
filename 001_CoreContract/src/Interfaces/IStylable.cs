/*
 * Declares a styled layer with a current style and a list of styles, a tiling flag, and a change
 * event raised through RaiseStyleChanged.
 */
using System;
using System.Collections.Generic;
using Core.Contract.Styles;

namespace Core.Contract.Interfaces
{
    public interface IStylable
    {
        bool IsTiling { get; set; }

        Style Style { get; set; }

        List<Style> Styles { get; }

        event EventHandler<ItemsChangedEventArgs> StyleChanged;

        void RaiseStyleChanged(ItemsChangedEventArgs args);
    }
}
