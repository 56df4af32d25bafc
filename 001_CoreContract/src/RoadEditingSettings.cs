/*
 * Holds six display labels for car speed periods used in road editing, plus a snapping value. The
 * constructor fills every property through its setter, with labels from AM Peak to Weekend Days
 * and a snapping of 10. Each label setter compares ordinally and raises a change notification only
 * on a real change, and every label carries [Required].
 */
using System;
using DataAnnotationsExtensions;
using Core.Contract;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="RoadEditingSettings" />.
    /// </summary>
    [Serializable]
    public class RoadEditingSettings : Common.Mvvm.DataErrorInfoBase
    {
        /// <summary>
        /// Backing fields for the six labels; they start null, so each constructor assignment
        /// counts as a change and raises a notification.
        /// </summary>
        private string carSpeedLabel;

        private string carSpeedLabel2;

        private string carSpeedLabel3;

        private string carSpeedLabel4;

        private string carSpeedLabel5;

        private string carSpeedLabel6;

        /// <summary>
        /// Unsigned, so negative values cannot be stored; it defaults to 10.
        /// </summary>
        private uint snapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoadEditingSettings"/> class.
        /// </summary>
        public RoadEditingSettings()
        {
            // Order is free here because none of these properties depends on another.
            Snapping = 10;
            CarSpeedLabel = "AM Peak";
            CarSpeedLabel2 = "PM Peak";
            CarSpeedLabel3 = "Off Peak";
            CarSpeedLabel4 = "Evening";
            CarSpeedLabel5 = "Night";
            CarSpeedLabel6 = "Weekend Days";
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel
        {
            get
            {
                return this.carSpeedLabel;
            }

            set
            {
                // Ordinal comparison is case sensitive, so changing only the case, such as am peak
                // to AM Peak, still stores the value and notifies.
                if (string.Equals(this.carSpeedLabel, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel));
            }
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel2.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel2
        {
            get
            {
                return this.carSpeedLabel2;
            }

            set
            {
                // Same ordinal guard as CarSpeedLabel; two nulls also compare equal, so assigning
                // null again raises nothing.
                if (string.Equals(this.carSpeedLabel2, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel2 = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel2));
            }
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel3.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel3
        {
            get
            {
                return this.carSpeedLabel3;
            }

            set
            {
                // Returns early on an identical string, so only a real edit of CarSpeedLabel3
                // reaches the event.
                if (string.Equals(this.carSpeedLabel3, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel3 = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel3));
            }
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel4.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel4
        {
            get
            {
                return this.carSpeedLabel4;
            }

            set
            {
                // [Required] rejects null, empty and, by default, whitespace-only strings, but the
                // setter still stores them and leaves that rule to validation.
                if (string.Equals(this.carSpeedLabel4, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel4 = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel4));
            }
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel5.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel5
        {
            get
            {
                return this.carSpeedLabel5;
            }

            set
            {
                // Identical strings return early; any other value for CarSpeedLabel5 is stored and
                // announced.
                if (string.Equals(this.carSpeedLabel5, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel5 = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel5));
            }
        }

        /// <summary>
        /// Gets or sets the CarSpeedLabel6.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string CarSpeedLabel6
        {
            get
            {
                return this.carSpeedLabel6;
            }

            set
            {
                // Ordinal check for the last label, matching the other five setters.
                if (string.Equals(this.carSpeedLabel6, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.carSpeedLabel6 = value;
                this.RaisePropertyChanged(nameof(CarSpeedLabel6));
            }
        }

        /// <summary>
        /// Gets or sets the Snapping.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public uint Snapping
        {
            get
            {
                return this.snapping;
            }

            set
            {
                // Plain integer comparison; setting the current snapping again raises no
                // notification.
                if (this.snapping == value)
                {
                    return;
                }

                this.snapping = value;
                this.RaisePropertyChanged(nameof(Snapping));
            }
        }
    }
}
