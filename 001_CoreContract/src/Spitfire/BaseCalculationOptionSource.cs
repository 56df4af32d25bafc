/*
 * Holds the options shared by every kind of calculation: an id, accessibility type, calculation
 * mode, network, outbound and return time windows, weekday, frequency type, vehicle-type selection
 * and batch-run flag. The XmlInclude attributes let XmlSerializer write and read the listed
 * derived types through a reference of this base type. The constructor sets the defaults and
 * resolves the network service. Initiate then fills the vehicle-type list for a network and keeps
 * IsBusOnlySelectedVehicleType in step with the selection, and RemoveVTSelectionSubscription
 * detaches those handlers when the options are no longer used. All setters notify only when the
 * value changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Spitfire.Sources;
using PointMap.Helpers;
using Spitfire.Contract;

namespace Core.Contract.Spitfire
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(PTTripHeaderOptionSource))]
    [System.Xml.Serialization.XmlInclude(typeof(ODCalculationOptionSource))]
    [System.Xml.Serialization.XmlInclude(typeof(LACalculationOptionSource))]
    [System.Xml.Serialization.XmlInclude(typeof(PTALCalculationOptionSource))]
    [System.Xml.Serialization.XmlInclude(typeof(RaptorCalculationOptionSource))]
    public class BaseCalculationOptionSource : INotifyPropertyChanged
    {
        /// <summary>
        /// This is set once in the constructor and read by Initiate to list a network's vehicle
        /// types.
        /// </summary>
        protected IPTNetworkService PTNetworkService;

        /// <summary>
        /// The handlers belong to views, so leaving them out of binary serialization stops those
        /// subscribers being written with the options.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #region Propeties
        
        /// <summary>
        /// The constructor gives each instance a new Guid, so two fresh instances never share an Id
        /// unless one is overwritten, for example by deserialization.
        /// </summary>
        private Guid _id;
        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        private AccessibilityType _accessibilityType;
        /// <summary>
        /// This is virtual, so a derived option source can add behaviour to getting or setting the
        /// accessibility type.
        /// </summary>
        public virtual AccessibilityType AccessibilityType
        {
            get { return _accessibilityType; }
            set
            {
                if (_accessibilityType == value) return;
                _accessibilityType = value;
                this.RaisePropertyChanged("AccessibilityType");
            }
        }

        private CalculationMode _calculationMode;
        public CalculationMode CalculationMode
        {
            get { return _calculationMode; }
            set
            {
                if (_calculationMode == value) return;
                _calculationMode = value;
                this.RaisePropertyChanged("CalculationMode");
            }
        }

        private bool _hasPTNetwork;
        public bool HasPTNetwork
        {
            get { return _hasPTNetwork; }
            set
            {
                if (_hasPTNetwork == value) return;
                _hasPTNetwork = value;
                this.RaisePropertyChanged("HasPTNetwork");
            }
        }

        private int _ptNetworkId;
        public int PTNetworkId
        {
            get { return _ptNetworkId; }
            set
            {
                if (_ptNetworkId == value) return;
                _ptNetworkId = value;
                this.RaisePropertyChanged("PTNetworkId");
            }
        }
        

        private DateTime _workingPeriodDepartureTime;
        public DateTime WorkingPeriodDepartureTime
        {
            get { return _workingPeriodDepartureTime; }
            set
            {
                // DateTime.Equals compares ticks only, so two values with the same clock time but
                // different Kind count as equal and raise no event.
                if (DateTime.Equals(_workingPeriodDepartureTime, value))
                {
                    return;
                }
                // Convert.ToDateTime with a DateTime argument returns that same value, so this
                // stores value unchanged.
                _workingPeriodDepartureTime = Convert.ToDateTime(value);
                this.RaisePropertyChanged("WorkingPeriodDepartureTime");
            }
        }

        private DateTime _workingPeriodArrivalTime;
        public DateTime WorkingPeriodArrivalTime
        {
            get { return _workingPeriodArrivalTime; }
            set
            {
                if (DateTime.Equals(_workingPeriodArrivalTime, value))
                {
                    return;
                }
                _workingPeriodArrivalTime = Convert.ToDateTime(value);
                this.RaisePropertyChanged("WorkingPeriodArrivalTime");
            }
        }

        private DateTime _workingPeriodReturnDepartureTime;
        public DateTime WorkingPeriodReturnDepartureTime
        {
            get { return _workingPeriodReturnDepartureTime; }
            set
            {
                if (DateTime.Equals(_workingPeriodReturnDepartureTime, value))
                {
                    return;
                }
                _workingPeriodReturnDepartureTime = Convert.ToDateTime(value);
                this.RaisePropertyChanged("WorkingPeriodReturnDepartureTime");
            }
        }

        private DateTime _workingPeriodReturnArrivalTime;
        public DateTime WorkingPeriodReturnArrivalTime
        {
            get { return _workingPeriodReturnArrivalTime; }
            set
            {
                if (DateTime.Equals(_workingPeriodReturnArrivalTime, value))
                {
                    return;
                }
                _workingPeriodReturnArrivalTime = Convert.ToDateTime(value);
                this.RaisePropertyChanged("WorkingPeriodReturnArrivalTime");
            }
        }

        /// <summary>
        /// The weekday starts as DayOfWeek.Sunday, the enum's zero value, because the constructor
        /// does not set it.
        /// </summary>
        private DayOfWeek _workingPeriodWeekDay;
        public DayOfWeek WorkingPeriodWeekDay
        {
            get { return _workingPeriodWeekDay; }
            set
            {
                if (_workingPeriodWeekDay == value)
                {
                    return;
                }
                _workingPeriodWeekDay = value;
                this.RaisePropertyChanged("WorkingPeriodWeekDay");
            }
        }

        private StopFrequencyTypeEnum _frequencyType;
        public StopFrequencyTypeEnum FrequencyType
        {
            get { return _frequencyType; }
            set
            {
                if (_frequencyType == value)
                {
                    return;
                }
                _frequencyType = value;
                this.RaisePropertyChanged("FrequencyType");
            }
        }

        private ObservableCollection<SelectionItem<string>> _vehicleTypes;
        public ObservableCollection<SelectionItem<string>> PTVehicleTypes
        {
            get { return _vehicleTypes; }
            set
            {
                // The static Equals uses reference equality for this collection type, so a new
                // collection with the same items still counts as a change and is stored.
                if (Equals(PTVehicleTypes, value))
                {
                    return;
                }
                _vehicleTypes = value;
                // SelectedPTVehicleTypes is computed from the collection, so it must be notified
                // when the collection is replaced. Handlers added by Initiate stay on the old
                // items, and RemoveVTSelectionSubscription walks only the current collection.
                this.RaisePropertyChanged("SelectedPTVehicleTypes");
                this.RaisePropertyChanged("PTVehicleTypes");
            }
        }

        public string SelectedPTVehicleTypes
        {
            // Joins the selected items in collection order; with Bus and Tram selected and Rail
            // not, this gives "Bus, Tram", and with nothing selected it gives an empty string.
            get { return string.Join(", ", PTVehicleTypes.Where(t => t.IsSelected).Select(t => t.Item)); }
        }

        private bool _isBusOnlySelectedVehicleType;
        /// <summary>
        /// In this class the flag is set only by VtSelectionChanged, so it reflects the selection
        /// as of the last call to it.
        /// </summary>
        public bool IsBusOnlySelectedVehicleType
        {
            get { return _isBusOnlySelectedVehicleType; }
            set
            {
                if (_isBusOnlySelectedVehicleType == value)
                {
                    return;
                }
                _isBusOnlySelectedVehicleType = value;
                this.RaisePropertyChanged("IsBusOnlySelectedVehicleType");
            }
        }

        private bool _saveForBatchRun;
        public bool SaveForBatchRun
        {
            get { return _saveForBatchRun; }
            set
            {
                if (_saveForBatchRun == value)
                {
                    return;
                }
                _saveForBatchRun = value;
                this.RaisePropertyChanged("SaveForBatchRun");
            }        
        } 

        #endregion

        #region Constructors
        
        /// <summary>
        /// The setters run before anyone can subscribe, so these assignments raise events to no
        /// one. SaveForBatchRun is already false, so its setter returns early. XmlSerializer also
        /// calls this constructor when it reads options, so each read resolves the service and gets
        /// a new Id before the stored values overwrite them.
        /// </summary>
        public BaseCalculationOptionSource()
        {
            AccessibilityType = AccessibilityType.None;
            CalculationMode = CalculationMode.Walk;
            // The container must be built before any instance is created, including one made
            // during XML deserialization.
            PTNetworkService = AutofacDependencyInjector.ResolveService<IPTNetworkService>();
            PTVehicleTypes = new ObservableCollection<SelectionItem<string>>();

            // Both windows default to 07:00–09:00 on the fixed date 1 January 2000, a two-hour
            // span, and the return window starts the same as the outbound one.
            WorkingPeriodDepartureTime = new DateTime(2000, 1, 1, 7, 0, 0);
            WorkingPeriodArrivalTime = new DateTime(2000, 1, 1, 9, 0, 0);
            WorkingPeriodReturnDepartureTime = new DateTime(2000, 1, 1, 7, 0, 0);
            WorkingPeriodReturnArrivalTime = new DateTime(2000, 1, 1, 9, 0, 0);
            SaveForBatchRun = false;
            Id = Guid.NewGuid();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initiate appends to the list without clearing it, so calling it twice for a network adds
        /// every vehicle type twice. Each type is wrapped with IsSelected already true before its
        /// handler is attached, which is why the flag is computed once at the end instead of per
        /// item.
        /// </summary>
        public virtual void Initiate(int ptNetworkId)
        {
            foreach (var type in PTNetworkService.GetVehicleTypes(ptNetworkId).Select(v => v.ToString()).ToList().Select(key => new SelectionItem<string>(key) { IsSelected = true }))
            {
                type.SelectionChanged += VtSelectionChanged;
                PTVehicleTypes.Add(type);
            }
            // The handler ignores its arguments, so nulls are enough to compute the flag from the
            // selection just loaded.
            VtSelectionChanged(null, null);
        }

        /// <summary>
        /// The items keep delegates that point back to this instance, so this should be called
        /// before the options are discarded or the collection is replaced.
        /// </summary>
        public void RemoveVTSelectionSubscription()
        {
            foreach (var selectionItem in PTVehicleTypes)
            {
                selectionItem.SelectionChanged -= VtSelectionChanged;
            } 
        }
        

        /// <summary>
        /// With Walk mode the result is always true. With PublicTransport it is true only when
        /// exactly one type is selected and it is Bus: Bus alone gives true, Bus and Rail give
        /// false, and no selection gives false. The flag is recomputed only here, so changing
        /// CalculationMode alone leaves it at its last value.
        /// </summary>
        protected virtual void VtSelectionChanged(object sender, EventArgs e)
        {
            this.IsBusOnlySelectedVehicleType = this.CalculationMode != CalculationMode.PublicTransport
                                                || (PTVehicleTypes.Count(t => t.IsSelected) == 1
                                                && PTVehicleTypes.Any(t => t.IsSelected
                                                && t.Item == VehicleType.Bus.ToString()));
        }

        protected void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RaisePropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);

        protected void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RaisePropertyChanged(property);

        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RaisePropertyChanged(property);

        protected void OnPropertyChanged(string propertyName) => RaisePropertyChanged(propertyName);

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs) => this.PropertyChanged?.Invoke(this, eventArgs);

        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null reference during the call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
