/*
 * Holds one demand-responsive route's settings as a bindable, validating object: the days it runs,
 * its daily operating window, vehicle type and capacity, pickup count, speeds, wait time, road
 * speeds, and the geometry of its pickup area and drop-off point. Days are separate flags rendered
 * as one seven-character pattern. The window is stored as HHMM integers, with DateTime wrappers
 * for editing. Vehicle type is kept both as an enum and as an int, and setting either one updates
 * the other. The geometries have no backing fields and are parsed from their location strings on
 * every read, so the string setters also announce the geometry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Basemap.IO.Contract;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Common.Enumerations;
using Core.Common.Mvvm;
using Microsoft.SqlServer.Types;

namespace Core.Contract.Spitfire
{
    /// <summary>
    ///     An entity class that represents the `DRTRoute` table from the Spitfire database.
    /// </summary>
    [Serializable]
    public class DRTRouteContract : DataErrorInfoBase
    {
        private string _dropOffPointLocationString;
        private string _pickupAreaLocationString;
        private DRTVehicleType _selectedVehicleType;
        private int _vehicleType;
        public int PTNetworkId { get; set; }
        public int RouteId { get; set; }
        public int ServiceId { get; set; }
        public int? RouteDirectionId { get; set; }

        public int? StopId { get; set; }

        /// <summary>
        /// Gives one character per day from Monday to Sunday: the day's letter when its flag is
        /// set, '-' otherwise, so a route running Monday, Wednesday and Friday reads "M-W-F--".
        /// Tuesday and Thursday both use "T", and Saturday and Sunday both use "S", so only
        /// position tells them apart. The day flags raise no notification, and the string is
        /// rebuilt on each read.
        /// </summary>
        public string DaysOfOperation => $"{(Monday == true ? "M" : "-")}" +
                                         $"{(Tuesday == true ? "T" : "-")}" +
                                         $"{(Wednesday == true ? "W" : "-")}" +
                                         $"{(Thursday == true ? "T" : "-")}" +
                                         $"{(Friday == true ? "F" : "-")}" +
                                         $"{(Saturday == true ? "S" : "-")}" +
                                         $"{(Sunday == true ? "S" : "-")}";

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }

        public bool Sunday { get; set; }

        public DRTVehicleType SelectedVehicleType
        {
            get { return _selectedVehicleType; }
            set
            {
                // The equality guard ends the loop between the two vehicle-type setters: setting
                // this to the member with value 2 sets VehicleType to 2, which sets this property
                // back to the same member and returns here.
                if (_selectedVehicleType == value) return;
                _selectedVehicleType = value;
                RaisePropertyChanged(nameof(SelectedVehicleType));
                VehicleType = (int) value;
            }
        }

        public int VehicleType
        {
            get { return _vehicleType; }
            set
            {
                if (_vehicleType == value) return;
                _vehicleType = value;
                RaisePropertyChanged(nameof(VehicleType));
                // Casting an int to the enum does not check that the value is defined, so an
                // integer with no matching member is still stored in both properties.
                SelectedVehicleType = (DRTVehicleType)value;
            }
        }

        public int VehicleCapacity { get; set; }

        [Required]
        [Range(1, 100000)]
        public int NumberOfPickUps { get; set; }
        public double MaximumSpeed { get; set; }
        public double WaitTime { get; set; }
        /// <summary>
        /// Closing time as an HHMM integer, so 1745 means 17:45; the constructor starts it at 900.
        /// </summary>
        public int TimeOfOperationTo { get; set; }
        

        public DateTime TimeOfOperationToString
        {
            // Splits the HHMM integer into an hour (value / 100) and a minute (value % 100) on a
            // fixed date that only carries the time, so 1745 gives 17:45. A stored hour above 23
            // or minute above 59 makes the DateTime constructor throw.
            get => new DateTime(2001,1,1, TimeOfOperationTo / 100, TimeOfOperationTo % 100, 0);
            set
            {
                if (TimeOfOperationToString == value) { return; }
                // Date and seconds are dropped, so a picked time of 18:05 stores 1805. The integer
                // property raises no notification of its own; only this wrapper is announced.
                TimeOfOperationTo = value.Hour*100 + value.Minute;
                RaisePropertyChanged(nameof(TimeOfOperationToString));
            }
        }

        /// <summary>
        /// Opening time in the same HHMM form, starting at 700; its DateTime wrapper below reads
        /// and writes it exactly as the closing-time wrapper does.
        /// </summary>
        public int TimeOfOperationFrom { get; set; }

        public DateTime TimeOfOperationFromString
        {
            get => new DateTime(2001, 1, 1, TimeOfOperationFrom / 100, TimeOfOperationFrom % 100, 0);
            set
            {
                if (TimeOfOperationFromString == value) { return; }
                TimeOfOperationFrom = ((value.Hour * 100) + value.Minute);
                RaisePropertyChanged(nameof(TimeOfOperationFromString));
            }
        }


        public DRTRouteTreatAllStatus TreatAllPickupAreaStatus { get; set; }

        /// <summary>
        ///     Percentage to which speed of route will be affected. It can vary within 1-100 range.
        /// </summary>
        [Range(1, 100)]
        public double ProportionateSpeed { get; set; }

        public List<RoadSpeed> RoadSpeeds { get; set; }

        /// <summary>
        ///     Location string part of the  <see cref="PickupAreaGeometry" /> geometry.
        /// </summary>
        public string PickupAreaLocationString
        {
            get { return _pickupAreaLocationString; }
            set
            {
                if (string.Equals(_pickupAreaLocationString, value, StringComparison.Ordinal)) return;
                _pickupAreaLocationString = value;
                // The geometry has no stored value and is parsed from this string on each read, so
                // its change has to be raised from this setter.
                RaisePropertyChanged(nameof(PickupAreaGeometry));   //To validate the geometry.
                RaisePropertyChanged(nameof(PickupAreaLocationString));
                RaisePropertyChanged(() => PickupAreaLocationString);
            }
        }

        /// <summary>
        ///     Location string part of the  <see cref="DropOffPointGeometry" /> geometry.
        /// </summary>
        public string DropOffPointLocationString
        {
            get { return _dropOffPointLocationString; }
            set
            {
                if (string.Equals(_dropOffPointLocationString, value, StringComparison.Ordinal)) return;
                _dropOffPointLocationString = value;
                RaisePropertyChanged(nameof(DropOffPointGeometry));   //To validate the geometry.
                RaisePropertyChanged(nameof(DropOffPointLocationString));
                RaisePropertyChanged(() => DropOffPointLocationString);
            }
        }

        /// <summary>
        ///     Gets  <see cref="SqlGeometry" /> instance of location string properties of this class.
        /// </summary>
        public SqlGeometry PickupAreaGeometry => PickupAreaLocationString.ToSqlGeometry();

        /// <summary>
        ///     Gets  <see cref="SqlGeometry" /> instance of location string properties of this class.
        /// </summary>
        public SqlGeometry DropOffPointGeometry => DropOffPointLocationString.ToSqlGeometry();


        /// <summary>
        /// Sets a 07:00 to 09:00 window, one pickup (the lowest value its Range allows), a
        /// proportionate speed of 100 (the highest it allows), an empty road-speed list so callers
        /// can add without a null check, and the Skip treat-all status. Day flags keep their
        /// default false, so DaysOfOperation starts as "-------".
        /// </summary>
        public DRTRouteContract()
        {
            TimeOfOperationFrom = 700;
            TimeOfOperationTo = 900;
            NumberOfPickUps = 1;
            ProportionateSpeed = 100;
            RoadSpeeds = new List<RoadSpeed>();
            TreatAllPickupAreaStatus = DRTRouteTreatAllStatus.Skip;
        }

    }
}
