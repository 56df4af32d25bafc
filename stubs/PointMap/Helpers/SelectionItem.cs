// Replacement for the PointMap map library, written for this project from its callers.
using System;

namespace PointMap.Helpers
{
    /// <summary>An item with a selection flag, for lists the user ticks; SelectionChanged tells when the flag changes.</summary>
    [Serializable]
    public class SelectionItem<T>
    {
        private bool _isSelected;

        public SelectionItem()
        {
        }

        public SelectionItem(T item)
        {
            Item = item;
        }

        public SelectionItem(T item, int index) : this(item)
        {
            Index = index;
        }

        [field: NonSerialized]
        public event EventHandler SelectionChanged;

        public T Item { get; set; }

        /// <summary>The position given when the item was made.</summary>
        public int Index { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
