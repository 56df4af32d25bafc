/*
 * Extends the OD calculation options with Raptor settings: the calculation type, whether a maximum
 * wait time applies, and that wait time. Both constructors set CalculationMode to Raptor. The
 * settings-based constructor also passes the settings to the base class and copies the wait
 * options, but leaves RaptorCalculationType at its default. UpdateWorkingTime derives one end of
 * the working period from the other using TimeCatchment.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Core.Common.Enumerations;
using DataAnnotationsExtensions;

namespace Core.Contract.Spitfire.Sources
{
    public class RaptorCalculationOptionSource : ODCalculationOptionSource
    {
        private RaptorCalculationType _raptorCalculationType;
        private bool _hasMaxWaitTime;
        /// <summary>
        /// Starts at 10 with the parameterless constructor; the settings constructor overwrites it.
        /// </summary>
        private int? _maximumWaitTime = 10;

        public RaptorCalculationOptionSource()
        {
            CalculationMode = CalculationMode.Raptor;
        }

        public RaptorCalculationOptionSource(RaptorCalculationSettings raptorCalculationSettings) : base(raptorCalculationSettings)
        {
            CalculationMode = CalculationMode.Raptor;
            HasMaxWaitTime = raptorCalculationSettings.HasMaxWaitTime;
            MaximumWaitTime = raptorCalculationSettings.MaximumWaitTime;
        }

        public RaptorCalculationType RaptorCalculationType
        {
            get => _raptorCalculationType;
            set
            {
                if (_raptorCalculationType == value) return;
                _raptorCalculationType = value;
                OnPropertyChanged(nameof(RaptorCalculationType));
            }
        }

        public bool HasMaxWaitTime
        {
            get => _hasMaxWaitTime;
            set
            {
                if (_hasMaxWaitTime == value) return;
                _hasMaxWaitTime = value;
                OnPropertyChanged(nameof(HasMaxWaitTime));
            }
        }
        
        /// <summary>
        /// Required rejects a null value and Min sets a lower bound of 0.
        /// </summary>
        [Required]
        [Min(0, ErrorMessage = "Must be greater than 0.")]
        public int? MaximumWaitTime
        {
            get => _maximumWaitTime;
            set
            {
                // Nullable.Equals treats two nulls as equal, and null against a value as
                // different.
                if (Nullable.Equals(MaximumWaitTime, value)) return;
                _maximumWaitTime = value;
                OnPropertyChanged(nameof(MaximumWaitTime));
            }
        }

        /// <summary>
        /// Treats TimeCatchment as minutes. For DepartAfter, a departure of 08:00 plus a catchment
        /// of 45 gives an arrival of 08:45. For any other type, an arrival of 09:00 minus 45 gives
        /// a departure of 08:15.
        /// </summary>
        public void UpdateWorkingTime()
        {
            if (RaptorCalculationType == RaptorCalculationType.DepartAfter)
            {
                WorkingPeriodArrivalTime = WorkingPeriodDepartureTime.Add(TimeSpan.FromMinutes(TimeCatchment));
            }
            else
            {
                WorkingPeriodDepartureTime = WorkingPeriodArrivalTime.Subtract(TimeSpan.FromMinutes(TimeCatchment));
            }
        }
    }
}
