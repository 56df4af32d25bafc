/*
 * Holds the options for one PTAL calculation run and the catchment and reliability values for each
 * vehicle type, and raises a change notification whenever a property really changes so bound views
 * stay current. The list constructor sets the mode, gives the run a first name and then calls
 * LoadSettings. LoadSettings reads the current PTAL settings and merges the active vehicles with
 * the saved per-vehicle values through FillPTALVehicleTypes. ChooseCSVPathCommand picks the CSV
 * target and needs DialogService to be assigned first. PTALSelectionItem is the row type for each
 * vehicle.
 */
using System;
using Core.Common.Enumerations;

using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using PointMap.Helpers;
using Core.Contract.Interfaces.Mvvm;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GalaSoft.MvvmLight.CommandWpf;
using System.Xml.Serialization;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class PTALCalculationOptionSource : BaseCalculationOptionSource
    {
        /// <summary>
        /// Every setter below returns early when the value has not changed, so notifications fire
        /// only on a real change.
        /// </summary>
        private int _originHeaderId;

        public int OriginHeaderId
        {
            get { return _originHeaderId; }
            set
            {
                if (_originHeaderId == value) return;
                _originHeaderId = value;
                RaisePropertyChanged();
            }
        }

        private bool _hasRoadNetwork;

        public bool HasRoadNetwork
        {
            get { return _hasRoadNetwork; }
            set
            {
                if (_hasRoadNetwork == value) return;
                _hasRoadNetwork = value;
                RaisePropertyChanged();
            }
        }

        private int _roadNetworkId;

        public int RoadNetworkId
        {
            get { return _roadNetworkId; }
            set
            {
                if (_roadNetworkId == value) return;
                _roadNetworkId = value;
                RaisePropertyChanged();
            }
        }

        private double _walkSpeed;

        public double WalkSpeed
        {
            get { return _walkSpeed; }
            set
            {
                // Compared with ==, so assigning NaN never matches the stored value and always
                // raises a notification.
                if (_walkSpeed == value) return;
                _walkSpeed = value;
                RaisePropertyChanged();
            }
        }

        private double _walkVarianceWhenNotOnNetwork;

        public double WalkVarianceWhenNotOnNetwork
        {
            get { return _walkVarianceWhenNotOnNetwork; }
            set
            {
                if (_walkVarianceWhenNotOnNetwork == value) return;
                _walkVarianceWhenNotOnNetwork = value;
                RaisePropertyChanged();
            }
        }

        private bool _saveToCSV;

        public bool SaveToCSV
        {
            get { return _saveToCSV; }
            set
            {
                if (_saveToCSV == value) return;
                _saveToCSV = value;
                RaisePropertyChanged();
            }
        }

        private string _csvPath;

        public string CSVPath
        {
            get { return _csvPath; }
            set
            {
                // Ordinal comparison, so a change of letter case alone counts as a change, while
                // two nulls count as equal.
                if (string.Equals(_csvPath, value, StringComparison.Ordinal)) return;
                _csvPath = value;
                RaisePropertyChanged();
            }
        }

        private bool _normaliseRoad;

        public bool NormaliseRoad
        {
            get { return _normaliseRoad; }
            set
            {
                if (_normaliseRoad == value) return;
                _normaliseRoad = value;
                RaisePropertyChanged();
            }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                // ChooseCSVPath passes Name to the dialog, and ChooseCSVPathCommand builds a new
                // RelayCommand on each read, so announcing it here makes bound controls fetch the
                // command again when Name changes.
                RaisePropertyChanged(() => ChooseCSVPathCommand);
                RaisePropertyChanged();
            }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                RaisePropertyChanged();
            }
        }

        private ObservableCollection<SelectionItem<PTALSelectionItem>> _pTALVehicleTypes;

        public ObservableCollection<SelectionItem<PTALSelectionItem>> PTALVehicleTypes
        {
            get { return _pTALVehicleTypes; }
            set
            {
                // object.Equals compares the collections by reference, so a different collection
                // holding the same items still replaces the field and raises a notification.
                if (Equals(PTALVehicleTypes, value)) return;
                _pTALVehicleTypes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Left out of XML serialization, so a deserialized instance has no dialog service until
        /// one is assigned, and ChooseCSVPath needs it.
        /// </summary>
        [XmlIgnore]
        public IDialogService DialogService;

        /// <summary>
        /// Leaves CalculationMode, Name and PTALVehicleTypes at their defaults, because
        /// XmlSerializer needs a public parameterless constructor to rebuild instances.
        /// </summary>
        public PTALCalculationOptionSource() { }

        public PTALCalculationOptionSource(List<VehicleType> vehicleList)
        {
            // PTALVehicleTypes starts as an empty collection, and LoadSettings later replaces it
            // with the merged list.
            CalculationMode = CalculationMode.PTAL;
            PTALVehicleTypes = new ObservableCollection<SelectionItem<PTALSelectionItem>>();
            Name = "Result 1";
            LoadSettings(vehicleList);
        }

        private void LoadSettings(List<VehicleType> vehicleList)
        {
            // Reads the PTAL section of the current settings, and the time and walk values are
            // read through .Value, so these settings must hold values.
            var settings = ApplicationLifeTimeService.CurrentSettings.PTALCalculationSettings;

            WorkingPeriodWeekDay = settings.WorkingPeriodWeekDay;
            WorkingPeriodDepartureTime = settings.WorkingPeriodDepartureTime.Value;
            WorkingPeriodArrivalTime = settings.WorkingPeriodArrivalTime.Value;
            PTALVehicleTypes = new ObservableCollection<SelectionItem<PTALSelectionItem>>(
                FillPTALVehicleTypes(vehicleList, settings.PTALVehicleTypes.ToList()));
            WalkSpeed = settings.WalkSpeed.Value;
            WalkVarianceWhenNotOnNetwork = settings.WalkVarianceWhenNotOnNetwork.Value;
        }

        /// <summary>
        /// Builds one row per active vehicle with zero catchment and reliability, then copies saved
        /// values onto the rows whose VehicleType matches. Saved entries for vehicles that are not
        /// active are dropped, and active vehicles with no saved entry keep zero. Example: active
        /// vehicles X and Y with one saved entry for X (catchment 640, reliability 2.0) give X
        /// 640/2.0 and Y 0/0.
        /// </summary>
        public List<SelectionItem<PTALSelectionItem>> FillPTALVehicleTypes(List<VehicleType> activeVehicles, List<PTALSelectionItem> defaultVehiclesValues)
        {
            var result = activeVehicles.Select(item => new SelectionItem<PTALSelectionItem>()
            {
                Item = new PTALSelectionItem
                {
                    Name = item.ToString() + ":",
                    DistanceCatchment = 0,
                    TimeReliability = 0,
                    VehicleType = item
                }
            }).ToList();

            // Also resets the property to an empty collection, and the returned list is not placed
            // in it here, so a caller such as LoadSettings assigns it.
            PTALVehicleTypes = new ObservableCollection<SelectionItem<PTALSelectionItem>>();

            foreach (var vehicleItem in defaultVehiclesValues)
            {
                // SingleOrDefault throws if activeVehicles lists the same VehicleType twice, and
                // if the saved values repeat a vehicle, the last entry wins.
                var filteredItem = result.SingleOrDefault(a => a.Item.VehicleType == vehicleItem.VehicleType);

                if (filteredItem != null)
                {
                    filteredItem.Item.DistanceCatchment = vehicleItem.DistanceCatchment;
                    filteredItem.Item.TimeReliability = vehicleItem.TimeReliability;
                }
            }

            return result;
        }

        public RelayCommand ChooseCSVPathCommand => new RelayCommand(ChooseCSVPath);

        private void ChooseCSVPath()
        {
            DialogService.Filter = "CSV File|*.csv";
            var fileName = DialogService.Save(Name, "Save a CSV File", true);

            // On success the chosen path is stored and saving is switched on, while on cancel
            // SaveToCSV is cleared but the earlier CSVPath is kept.
            if (DialogService.DialogResult)
            {
                CSVPath = fileName;
                SaveToCSV = true;
            }
            else
            {
                SaveToCSV = false;
            }
        }

        public override void Initiate(int ptNetworkId)
        {

        }
    }
    /// <summary>
    /// Row for one vehicle type, whose Name FillPTALVehicleTypes builds as the vehicle's text
    /// followed by a colon.
    /// </summary>
    [Serializable]
    public class PTALSelectionItem : Core.Common.Mvvm.DataErrorInfoBase
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                RaisePropertyChanged();
            }
        }

        private int? _distanceCatchment;

        /// <summary>
        /// The nullable type lets an emptied input be held as null, and Required marks null as
        /// missing to validators that read data annotations.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int? DistanceCatchment
        {
            get { return _distanceCatchment; }
            set
            {
                // Equals on boxed nullables compares values, so setting 5 over 5, or null over
                // null, is skipped.
                if (Equals(DistanceCatchment, value)) return;
                _distanceCatchment = value;

                RaisePropertyChanged();
            }
        }

        private double? _timeReliability;

        [System.ComponentModel.DataAnnotations.Required]
        public double? TimeReliability
        {
            get { return _timeReliability; }
            set
            {
                if (Equals(TimeReliability, value)) return;
                _timeReliability = value;
                RaisePropertyChanged();
            }
        }

        private VehicleType _vehicleType;

        public VehicleType VehicleType
        {
            get { return _vehicleType; }
            set
            {
                if (_vehicleType == value) return;
                _vehicleType = value;
                RaisePropertyChanged();
            }
        }
    }
}
