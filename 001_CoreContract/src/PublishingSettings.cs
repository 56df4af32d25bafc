/*
 * Holds one publishing option, NorthingArrowPath, as a string. Its PropertyChanged event is marked
 * [field: NonSerialized], so subscribers are left out when the object is serialized.
 */
using System;
using System.ComponentModel;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="PublishingSettings" />.
    /// </summary>
    [Serializable]
    public class PublishingSettings : INotifyPropertyChanged
    {
        private string northingArrowPath;

        /// <summary>
        /// Gets or sets the NorthingArrowPath.
        /// </summary>
        public string NorthingArrowPath
        {
            get
            {
                return this.northingArrowPath;
            }

            set
            {
                // Ordinal comparison in which two nulls count as equal; the new path is stored
                // only when it differs.
                if (string.Equals(northingArrowPath, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.northingArrowPath = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.NorthingArrowPath)));
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
