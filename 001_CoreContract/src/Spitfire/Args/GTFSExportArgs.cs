/*
 * Collects the inputs for exporting a public-transport network to GTFS and keeps a live IsValid
 * flag for binding. The constructor builds one vehicle mapper per vehicle type. A change on any
 * mapper re-announces IsValid, and so do changes to Path, Currency and GTFSFareType, so a bound
 * view can re-check it. Fare settings count toward validity only when the network has fare data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;

using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;

using Core.Contract.Setting;

using GalaSoft.MvvmLight;

namespace Core.Contract.Spitfire.Args
{
    public class GTFSExportArgs : ArgsWithValidationBase<GTFSExportArgs>
    {
        private string _path;
        private CurrencySettingItem _currency;
        private GTFSFareTypeEnum? _gtfsFareType;

        public int PtNetworkId { get; }

        /// <summary>One vehicle-type mapping per vehicle type of the network, each with its default route type.</summary>
        public GTFSExportArgs(int ptNetworkId, IEnumerable<VehicleType> vehicleTypes, bool hasFareData)
        {
            PtNetworkId = ptNetworkId;
            HasFareData = hasFareData;
            VehicleTypeMapper = vehicleTypes.Select(MapFromVehicle).ToList();
        }

        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                if (string.Equals(_path, value, StringComparison.Ordinal))
                {
                    return;
                }

                _path = value;
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(Path));
                RaisePropertyChanged(() => Path);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public CurrencySettingItem Currency
        {
            get
            {
                return _currency;
            }

            set
            {
                // object.Equals calls the CurrencySettingItem override, so a new instance with the
                // same code and name is ignored and the old instance is kept.
                if (Equals(_currency, value))
                {
                    return;
                }

                _currency = value;
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(Currency));
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool HasFareData { get; }

        public GTFSFareTypeEnum? GTFSFareType
        {
            get
            {
                return _gtfsFareType;
            }

            set
            {
                // Lifted nullable comparison: null equals null, and null never equals a set value.
                if (GTFSFareType == value)
                {
                    return;
                }

                _gtfsFareType = value;
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(GTFSFareType));
            }
        }

        public bool IsValid
        {
            get
            {
                // The base rule is a non-blank path and a route type on every mapper. An empty
                // mapper list passes, because All is true when there are no items.
                var isValid = !string.IsNullOrWhiteSpace(Path) && VehicleTypeMapper.All(x => x.RouteType.HasValue);

                // Fare checks apply only when the base rule already holds and the network has fare
                // data. For example, HasFareData true, a path and all route types set, but no
                // currency gives false.
                if (!HasFareData || !isValid)
                {
                    return isValid;
                }

                return GTFSFareType.HasValue && Currency != null;
            }
        }

        public IList<GTFSVehicleMapper> VehicleTypeMapper { get; }

        private GTFSVehicleMapper MapFromVehicle(VehicleType v)
        {
            var val = v.ToRouteTypeDefault();
            // A default of NoIndicator is stored as null, which keeps IsValid false until a route
            // type is picked for that vehicle.
            var gtfsVehicleType = new GTFSVehicleMapper(val == GTFS.Entities.Enumerations.RouteTypeExtended.NoIndicator ? default(GTFS.Entities.Enumerations.RouteTypeExtended?) : val, v);

            // Any property change on the mapper re-announces IsValid, since the mapper's route
            // type feeds that check.
            gtfsVehicleType.PropertyChanged += (sender, e) => RaisePropertyChanged(() => IsValid);
            return gtfsVehicleType;
        }
    }
}
