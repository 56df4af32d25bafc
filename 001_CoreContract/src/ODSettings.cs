/*
 * Holds grid spacings for four kinds of area, with defaults of 50 for urban, 250 for suburban and
 * 500 for both rural and custom. Each setter stores a new value only when it differs from the
 * current one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="ODSettings" />.
    /// </summary>
    [Serializable]
    public class ODSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain int fields, so zero and negative spacings can be represented; the constructor sets
        /// all four through the setters.
        /// </summary>
        private int urbanGridSpacing;

        private int suburbanGridSpacing;

        private int ruralGridSpacing;

        private int customGridSpacing;

        /// <summary>
        /// Initializes a new instance of the <see cref="ODSettings"/> class.
        /// </summary>
        public ODSettings()
        {
            // Spacing widens from urban to rural, going 50, 250 and then 500, and the custom
            // spacing starts equal to the rural one.
            UrbanGridSpacing = 50;
            SuburbanGridSpacing = 250;
            RuralGridSpacing = 500;
            CustomGridSpacing = 500;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the UrbanGridSpacing.
        /// </summary>
        [Required]
        public int UrbanGridSpacing
        {
            get
            {
                return this.urbanGridSpacing;
            }

            set
            {
                // Equal values return early; any other urban spacing overwrites the field.
                if (this.urbanGridSpacing == value)
                {
                    return;
                }

                this.urbanGridSpacing = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UrbanGridSpacing)));
            }
        }

        /// <summary>
        /// Gets or sets the SuburbanGridSpacing.
        /// </summary>
        [Required]
        public int SuburbanGridSpacing
        {
            get
            {
                return this.suburbanGridSpacing;
            }

            set
            {
                // Same early return for the suburban spacing.
                if (this.suburbanGridSpacing == value)
                {
                    return;
                }

                this.suburbanGridSpacing = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SuburbanGridSpacing)));
            }
        }

        /// <summary>
        /// Gets or sets the RuralGridSpacing.
        /// </summary>
        [Required]
        public int RuralGridSpacing
        {
            get
            {
                return this.ruralGridSpacing;
            }

            set
            {
                // Rural spacing is replaced only when the new integer differs.
                if (this.ruralGridSpacing == value)
                {
                    return;
                }

                this.ruralGridSpacing = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RuralGridSpacing)));
            }
        }

        /// <summary>
        /// Gets or sets the CustomGridSpacing.
        /// </summary>
        [Required]
        public int CustomGridSpacing
        {
            get
            {
                return this.customGridSpacing;
            }

            set
            {
                // Custom spacing follows the same compare-then-store order as the other three.
                if (this.customGridSpacing == value)
                {
                    return;
                }

                this.customGridSpacing = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CustomGridSpacing)));
            }
        }
    }
}
