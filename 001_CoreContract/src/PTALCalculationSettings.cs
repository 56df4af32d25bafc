/*
 * Holds the inputs for PTAL calculation: bands that turn an accessibility index into a PTAL grade
 * and colour, one catchment and reliability item per vehicle type, walking speed and variance, and
 * a weekday working period. The constructor builds the vehicle items from the VehicleType enum and
 * sets defaults through the setters. HasError joins this object's own errors with those of every
 * vehicle item. GetPTALScore looks up the band for a given index in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core;
using Core.Common;
using Core.Contract;
using Core.Contract.Spitfire;
using DataAnnotationsExtensions;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="PTALCalculationSettings" />.
    /// </summary>
    [Serializable]
    public class PTALCalculationSettings : Common.Mvvm.DataErrorInfoBase
    {
        /// <summary>
        /// Gets the PTALIndexConverterSetting.
        /// </summary>
        [XmlIgnore]
        public List<PTALIndexConverterSetting> PTALIndexConverterSetting { get; } = new List<PTALIndexConverterSetting>()
            {
                new PTALIndexConverterSetting(0, 0.01, "0", "#80aaaaaa"),
                new PTALIndexConverterSetting(0.01, 2.5, "1a", "#AF000080"),
                new PTALIndexConverterSetting(2.5, 5, "1b", "#AF0000ff"),
                new PTALIndexConverterSetting(5, 10, "2", "#AF00ffff"),
                new PTALIndexConverterSetting(10, 15, "3", "#AF339a65"),
                new PTALIndexConverterSetting(15, 20, "4", "#AFffff00"),
                new PTALIndexConverterSetting(20, 25, "5", "#AFff9a00"),
                new PTALIndexConverterSetting(25, 40, "6a", "#AFff0000"),
                new PTALIndexConverterSetting(40, 100000, "6b", "#AF800000"),
            };

        /// <summary>
        /// Defines the walkSpeed.
        /// </summary>
        private double? walkSpeed;

        /// <summary>
        /// Defines the walkVarianceWhenNotOnNetwork.
        /// </summary>
        private double? walkVarianceWhenNotOnNetwork;

        /// <summary>
        /// Starts empty and is replaced in the constructor by one item per positive VehicleType
        /// member.
        /// </summary>
        private List<PTALSelectionItem> ptalvehicleTypes = new List<PTALSelectionItem>();

        /// <summary>
        /// Defines the workingPeriodArrivalTime.
        /// </summary>
        private DateTime? workingPeriodArrivalTime;

        /// <summary>
        /// Defines the workingPeriodDepartureTime.
        /// </summary>
        private DateTime? workingPeriodDepartureTime;

        /// <summary>
        /// Defines the workingPeriodWeekDay.
        /// </summary>
        private DayOfWeek workingPeriodWeekDay;

        /// <summary>
        /// Initializes a new instance of the <see cref="PTALCalculationSettings"/> class.
        /// </summary>
        public PTALCalculationSettings()
        {
            // The default working period is Monday, departing at 07:00 and arriving at 09:00 on a
            // fixed calendar date.
            WorkingPeriodWeekDay = DayOfWeek.Monday;
            WorkingPeriodDepartureTime = new DateTime(2000, 1, 1, 7, 0, 00);
            WorkingPeriodArrivalTime = new DateTime(2000, 1, 1, 9, 0, 00);

            // Members with a numeric value of zero or below are skipped. Each item's name is the
            // member name followed by a colon, passed through AddSpacesBeforeCapitalLetter.
            // MetroOrTram gets a distance catchment of 960 and a time reliability of 0.75; every
            // other type gets 640 and 2.
            PTALVehicleTypes = Enum.GetValues(typeof(VehicleType))
                                        .Cast<VehicleType>()
                                        .Where(v => (int)v > 0)
                                        .Select(vehicleType => new PTALSelectionItem
                                        {
                                            Name = string.Format("{0}:", vehicleType).AddSpacesBeforeCapitalLetter(),
                                            DistanceCatchment = vehicleType == VehicleType.MetroOrTram ? 960 : 640,
                                            TimeReliability = vehicleType == VehicleType.MetroOrTram ? 0.75 : 2,
                                            VehicleType = vehicleType
                                        }).ToList();

            // Walking defaults are 4.8 and 1.2; both are nullable, so an empty field can fail
            // [Required].
            WalkSpeed = 4.8;
            WalkVarianceWhenNotOnNetwork = 1.2;
        }

        public List<PTALSelectionItem> PTALVehicleTypes
        {
            get
            {
                return this.ptalvehicleTypes;
            }

            set
            {
                // List<T> does not override Equals, so this is a reference check: a new list with
                // the same items still raises, while adding or removing items in the current list
                // raises nothing.
                if (Equals(PTALVehicleTypes, value))
                {
                    return;
                }

                this.ptalvehicleTypes = value;
                // HasError is raised as well because its value reads the items of this list, which
                // has just been replaced.
                this.RaisePropertyChanged(nameof(HasError));
                this.RaisePropertyChanged(nameof(PTALVehicleTypes));
            }
        }

        /// <summary>
        /// Gets or sets the WalkSpeed.
        /// </summary>
        [Required]
        public double? WalkSpeed
        {
            get
            {
                return this.walkSpeed;
            }

            set
            {
                // object.Equals on nullable doubles treats two nulls as equal and otherwise
                // compares the values.
                if (object.Equals(this.WalkSpeed, value))
                {
                    return;
                }

                this.walkSpeed = value;
                this.RaisePropertyChanged(nameof(WalkSpeed));
            }
        }

        /// <summary>
        /// Gets or sets the WalkVarianceWhenNotOnNetwork.
        /// </summary>
        [Required]
        public double? WalkVarianceWhenNotOnNetwork
        {
            get
            {
                return this.walkVarianceWhenNotOnNetwork;
            }

            set
            {
                if (object.Equals(this.WalkVarianceWhenNotOnNetwork, value))
                {
                    return;
                }

                this.walkVarianceWhenNotOnNetwork = value;
                this.RaisePropertyChanged(nameof(WalkVarianceWhenNotOnNetwork));
            }
        }

        /// <summary>
        /// Gets or sets the WorkingPeriodArrivalTime.
        /// </summary>
        [Required]
        public DateTime? WorkingPeriodArrivalTime
        {
            get
            {
                return this.workingPeriodArrivalTime;
            }

            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged.
                if (object.Equals(this.WorkingPeriodArrivalTime, value))
                {
                    return;
                }

                this.workingPeriodArrivalTime = value;
                this.RaisePropertyChanged(nameof(WorkingPeriodArrivalTime));
            }
        }

        /// <summary>
        /// Gets or sets the WorkingPeriodDepartureTime.
        /// </summary>
        [Required]
        public DateTime? WorkingPeriodDepartureTime
        {
            get
            {
                return this.workingPeriodDepartureTime;
            }

            set
            {
                if (object.Equals(this.WorkingPeriodDepartureTime, value))
                {
                    return;
                }

                this.workingPeriodDepartureTime = value;
                this.RaisePropertyChanged(nameof(WorkingPeriodDepartureTime));
            }
        }

        /// <summary>
        /// Gets or sets the WorkingPeriodWeekDay.
        /// </summary>
        [Required]
        public DayOfWeek WorkingPeriodWeekDay
        {
            get
            {
                return this.workingPeriodWeekDay;
            }

            set
            {
                // Enum comparison; assigning the same weekday again raises nothing.
                if (this.workingPeriodWeekDay == value)
                {
                    return;
                }

                this.workingPeriodWeekDay = value;
                this.RaisePropertyChanged(nameof(WorkingPeriodWeekDay));
            }
        }

        public override bool HasError
        {
            get
            {
                // An empty vehicle list adds no errors and leaves only the base result; a single
                // failing item is enough to make this true.
                return base.HasError ||
                    PTALVehicleTypes.Any(s => s.HasError);
            }
        }

        /// <summary>
        /// The GetPTALScore.
        /// </summary>
        /// <param name="totalAccessibilityIndex">The totalAccessibilityIndex<see cref="double"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string GetPTALScore(double totalAccessibilityIndex)
        {
            // Zero and negative indices go straight to the first band, grade 0, without consulting
            // IsBetween.
            if (totalAccessibilityIndex <= 0)
            {
                return this.PTALIndexConverterSetting.First().PTAL;
            }

            // Bands are checked in list order and the first match wins, so a boundary value shared
            // by two bands, such as 2.5, goes to the earlier band whenever IsBetween accepts it
            // there. First throws when no band matches. Example: an index of 12 falls in the 10 to
            // 15 band and returns 3.
            return this.PTALIndexConverterSetting.First(p => totalAccessibilityIndex.IsBetween(p.Min, p.Max)).PTAL;
        }
    }

}
