/*
 * Journey-planning settings that extend ODCalculationSettings with an optional cap on waiting
 * time, next to the time catchment that the base class supplies. The constructor switches both
 * limits on with defaults. Each setter raises a change notification only when the stored value
 * really changes, so repeated assignments cause no extra refreshes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DataAnnotationsExtensions;
using System.Xml.Serialization;
using Basemap.IO.Core;
using Core.Common;
using PointMap;
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="RaptorCalculationSettings" />.
    /// </summary>
    [Serializable]
    public class RaptorCalculationSettings : ODCalculationSettings
    {
        private bool hasMaxWaitTime;

        /// <summary>
        /// Nullable so an empty entry can be held; [Required] then reports it as an error instead
        /// of it turning into zero.
        /// </summary>
        private int? maximumWaitTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="RaptorCalculationSettings"/> class.
        /// </summary>
        public RaptorCalculationSettings()
        {
            // HasTimeCatchment and TimeCatchment are inherited; every new instance starts with
            // both limits enabled, a catchment of 120 and a wait cap of 10.
            HasTimeCatchment = true;
            TimeCatchment = 120;
            HasMaxWaitTime = true;
            MaximumWaitTime = 10;
        }

        /// <summary>
        /// Gets or sets a value indicating whether HasMaxWaitTime.
        /// </summary>
        public bool HasMaxWaitTime
        {
            get
            {
                return this.hasMaxWaitTime;
            }

            set
            {
                if (this.hasMaxWaitTime == value)
                {
                    return;
                }

                this.hasMaxWaitTime = value;
                this.RaisePropertyChanged(nameof(HasMaxWaitTime));
            }
        }

        /// <summary>
        /// Gets or sets the MaximumWaitTime.
        /// </summary>
        [Required]
        [Min(0, ErrorMessage = "Must be greater than 0.")]
        public int? MaximumWaitTime
        {
            get
            {
                return this.maximumWaitTime;
            }

            set
            {
                // object.Equals treats two nulls as equal and otherwise compares the integers, so
                // clearing an already empty value raises nothing.
                if (object.Equals(this.MaximumWaitTime, value))
                {
                    return;
                }

                this.maximumWaitTime = value;
                this.RaisePropertyChanged(nameof(MaximumWaitTime));
            }
        }
    }
}
