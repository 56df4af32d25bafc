/*
 * Holds the settings of a mass timetable edit as a serializable, bindable object: weekdays,
 * vehicle types, an operating time window, a time saving, stop selections and map and dialog
 * state. Every setter returns early when the value is unchanged and otherwise raises a change
 * notification, so bound views refresh only on real changes. The setters of the inputs that gate
 * the edit (days, vehicle types, time window, time saving, backward timing error, operation in
 * progress) also call CheckCanClose, which recomputes CanClose from all of them at once. Times are
 * kept as HHMM integers and also exposed as DateTime values for time pickers.
 */
using PointMap.Helpers;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using ThinkGeo.Core;

namespace Core.Contract.MassEditingTimetable
{
    /// <summary>
    /// Derives from Prism's BindableBase, so SetProperty stores the value, runs the given callback
    /// and then raises PropertyChanged for the calling property.
    /// </summary>
    [Serializable]
    public class MassEditingTimeTableOptionSource : BindableBase
    {
        private bool _friday;
        private bool _monday;
        private ObservableCollection<SelectionItem<string>> _pTVehicleTypes;
        private bool _saturday;
        private bool _sunday;
        private bool _thursday;
        private int _timeOfOperationFrom;
        private int _timeOfOperationTo;
        private short _timeSaving;
        private bool _tuesday;
        private bool _wednesday;
        private bool _backwardTimingError;
        private MassEditingTimetableNavigatedFrom _navigatedFrom;
        private CancellationTokenSource _cancellationTokenSource;
        private bool canClose;
        private bool operationInProgress;
        /// <summary>
        /// Sets defaults that give a one-hour saving in a 07:00 to 09:00 window, with entire-area
        /// offsets and subsequent-stop updates switched on; no weekday or vehicle type is selected,
        /// so CanClose starts false.
        /// </summary>
        public MassEditingTimeTableOptionSource()
        {
            // The collection must exist and be hooked before any gated setter runs below, because
            // those setters call CheckCanClose, which enumerates PTVehicleTypes.
            PTVehicleTypes = new ObservableCollection<SelectionItem<string>>();
            PTVehicleTypes.CollectionChanged += PTVehicleTypes_CollectionChanged;

            SelectableStopsInformation = new ObservableCollection<SelectionItem<MassEditingTimetableStopInformation>>();
            StopsIds = new List<int>();
            // Starts each option set with its own token source; it is replaced through the
            // property setter, not reset here again.
            CancellationTokenSource = new CancellationTokenSource();
            BusyKey = Guid.NewGuid();

            // HHMM encoding: 700 is 07:00 and 900 is 09:00, as decoded by the DateTime wrappers
            // further down.
            TimeOfOperationFrom = 700;
            TimeOfOperationTo = 900;
            TimeSaving = 1;
            IsEntireAreaTimeOffsetSettingsSelected = true;
            UpdateSubsequentStops = true;
        }

        public MassEditingTimetableNavigatedFrom NavigatedFrom
        {
            get => _navigatedFrom;
            set
            {
                if (_navigatedFrom == value)
                {
                    return;
                }

                _navigatedFrom = value;
                OnPropertyChanged(nameof(NavigatedFrom));
            }
        }

        public bool BackwardTimingError
        {
            get => _backwardTimingError;
            set
            {
                if (_backwardTimingError == value)
                {
                    return;
                }

                // The callback runs after the new value is stored, so CheckCanClose already sees
                // the updated error flag; a true value forces CanClose to false.
                SetProperty(ref _backwardTimingError, value, () => CheckCanClose());
            }
        }

        /// <summary>
        /// Busy key for changing the busy
        /// indicator state.
        /// </summary>
        public Guid BusyKey { get; }

        /// <summary>
        /// Cancellation token to calcel the the running tasks.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get => _cancellationTokenSource;
            set
            {
                // Equals on two token sources compares references, so only assigning a different
                // instance raises the notification.
                if (Equals(_cancellationTokenSource, value))
                {
                    return;
                }

                _cancellationTokenSource = value;
                OnPropertyChanged(nameof(CancellationTokenSource));
            }
        }

        public bool CanClose
        {
            get => canClose;
            set
            {
                if (canClose == value)
                {
                    return;
                }

                canClose = value;
                OnPropertyChanged(nameof(CanClose));
            }
        }

        /// <summary>
        /// Gates CanClose: while true, CheckCanClose always yields false, so the dialog cannot
        /// close during a running operation.
        /// </summary>
        public bool OperationInProgress
        {
            get => operationInProgress;
            set
            {
                if (operationInProgress == value)
                {
                    return;
                }
                operationInProgress = value;
                OnPropertyChanged(nameof(OperationInProgress));
                // Called after the field changes, so the recomputation reads the new in-progress
                // state.
                CheckCanClose();
            }
        }

        public bool Friday
        {
            get => _friday;
            set
            {
                if (_friday == value)
                {
                    return;
                }

                // Each weekday setter follows this pattern; CanClose needs at least one of the
                // seven days to be true.
                SetProperty(ref _friday, value, () => CheckCanClose());
            }
        }

        public bool Monday
        {
            get => _monday;
            set
            {
                if (_monday == value)
                {
                    return;
                }

                SetProperty(ref _monday, value, () => CheckCanClose());
            }
        }

        /// <summary>
        /// Not part of the CanClose rule; changing it only raises its own notification.
        /// </summary>
        private int _pTNetworkId;
        public int PTNetworkId
        {
            get
            {
                return _pTNetworkId;
            }
            set
            {
                if (_pTNetworkId == value)
                {
                    return;
                }

                _pTNetworkId = value;
                OnPropertyChanged(nameof(PTNetworkId));
            }
        }

        public ObservableCollection<SelectionItem<string>> PTVehicleTypes
        {
            get => _pTVehicleTypes;
            set
            {
                if (Equals(PTVehicleTypes, value))
                {
                    return;
                }

                // CheckCanClose runs against the newly assigned collection; the CollectionChanged
                // handler attached in the constructor stays on the first collection.
                SetProperty(ref _pTVehicleTypes, value, () => CheckCanClose());
            }
        }

        public bool Saturday
        {
            get => _saturday;
            set
            {
                if (_saturday == value)
                {
                    return;
                }

                SetProperty(ref _saturday, value, () => CheckCanClose());
            }
        }

        private ObservableCollection<SelectionItem<MassEditingTimetableStopInformation>> _selectableStopsInformation;
        public ObservableCollection<SelectionItem<MassEditingTimetableStopInformation>> SelectableStopsInformation
        {
            get { return _selectableStopsInformation; }
            set
            {
                if (Equals(SelectableStopsInformation, value))
                {
                    return;
                }
                _selectableStopsInformation = value;

                // SelectedStopsServices is derived from this collection, so its notification is
                // raised too and bindings re-read the filtered list.
                OnPropertyChanged(nameof(SelectedStopsServices));
                OnPropertyChanged(nameof(SelectableStopsInformation));
            }
        }

        /// <summary>
        /// Builds a new collection on every read, holding the Item of each entry whose IsSelected
        /// is true, in source order; with a null source it returns an empty collection rather than
        /// null.
        /// </summary>
        public ObservableCollection<MassEditingTimetableStopInformation> SelectedStopsServices
        {
            get
            {
                if (SelectableStopsInformation != null)
                {
                    // For example, three entries with only the second selected give a one-element
                    // collection holding that second item; the result is a snapshot, so later
                    // selection changes need a fresh read.
                    return new ObservableCollection<MassEditingTimetableStopInformation>(SelectableStopsInformation
                        .Where(x => x.IsSelected)
                        .Select(x => x.Item)
                    );
                }

                return new ObservableCollection<MassEditingTimetableStopInformation>();
            }
        }

        private List<MassEditingTimetableStopInformation> _allServices;
        /// <summary>
        /// Assignment replaces the list reference; edits made inside an existing list raise no
        /// notification here.
        /// </summary>
        public List<MassEditingTimetableStopInformation> AllServices
        {
            get => _allServices;
            set
            {
                if (Equals(AllServices, value))
                {
                    return;
                }

                _allServices = value;
                OnPropertyChanged(nameof(AllServices));
            }
        }

        private List<int> _stopsIds;
        /// <summary>
        /// Starts as an empty list from the constructor; like AllServices, only a new list
        /// reference triggers a notification.
        /// </summary>
        public List<int> StopsIds
        {
            get => _stopsIds;
            set
            {
                if (Equals(StopsIds, value))
                {
                    return;
                }

                _stopsIds = value;
                OnPropertyChanged(nameof(StopsIds));
            }
        }

        public bool Sunday
        {
            get => _sunday;
            set
            {
                if (_sunday == value)
                {
                    return;
                }

                SetProperty(ref _sunday, value, () => CheckCanClose());
            }
        }

        public bool Thursday
        {
            get => _thursday;
            set
            {
                if (_thursday == value)
                {
                    return;
                }

                SetProperty(ref _thursday, value, () => CheckCanClose());
            }
        }

        /// <summary>
        /// Time of operation from
        /// </summary>
        public int TimeOfOperationFrom
        {
            get => _timeOfOperationFrom;
            set
            {
                if (_timeOfOperationFrom == value)
                {
                    return;
                }

                SetProperty(ref _timeOfOperationFrom, value, () => CheckCanClose());
                // Raised as well so a picker bound to the DateTime view shows the new integer
                // value.
                OnPropertyChanged(nameof(TimeOfOperationFromString));
            }
        }

        public DateTime TimeOfOperationFromString
        {
            // Decodes HHMM on a fixed date: 1345 gives hour 13, minute 45. The stored number must
            // keep hours below 24 and minutes below 60, otherwise the DateTime constructor throws.
            get => new DateTime(2001, 1, 1, TimeOfOperationFrom / 100, TimeOfOperationFrom % 100, 0);
            set
            {
                // The comparison includes the fixed date part, so a picker value carrying another
                // date is always treated as a change.
                if (DateTime.Equals(TimeOfOperationFromString, value))
                {
                    return;
                }

                // Encodes back to HHMM from hour and minute only, dropping date and seconds: 09:30
                // becomes 930.
                TimeOfOperationFrom = value.Hour * 100 + value.Minute;
                OnPropertyChanged(nameof(TimeOfOperationFromString));
            }
        }

        /// <summary>
        /// Time of operation to
        /// </summary>
        public int TimeOfOperationTo
        {
            get => _timeOfOperationTo;
            set
            {
                if (_timeOfOperationTo == value)
                {
                    return;
                }

                // TimeOfOperationTo > 0 is part of the close rule; the rule does not compare it
                // with TimeOfOperationFrom.
                SetProperty(ref _timeOfOperationTo, value, () => CheckCanClose());
                OnPropertyChanged(nameof(TimeOfOperationToString));
            }
        }

        public DateTime TimeOfOperationToString
        {
            // Same HHMM decoding as the start time: the default 900 becomes 09:00 on the fixed
            // date.
            get => new DateTime(2001, 1, 1, TimeOfOperationTo / 100, TimeOfOperationTo % 100, 0);
            set
            {
                if (DateTime.Equals(TimeOfOperationToString, value))
                {
                    return;
                }

                // For example, a picker value of 17:05 stores 1705.
                TimeOfOperationTo = value.Hour * 100 + value.Minute;
                OnPropertyChanged(nameof(TimeOfOperationToString));
            }
        }

        public short TimeSaving
        {
            get => _timeSaving;
            set
            {
                if (_timeSaving == value)
                {
                    return;
                }

                // A saving of zero blocks closing; any other value, negative included, passes that
                // part of the check.
                SetProperty(ref _timeSaving, value, () => CheckCanClose());
            }
        }

        public bool Tuesday
        {
            get => _tuesday;
            set
            {
                if (_tuesday == value)
                {
                    return;
                }

                SetProperty(ref _tuesday, value, () => CheckCanClose());
            }
        }

        private bool _updateSubsequentStops;
        /// <summary>
        /// Defaults to true in the constructor and takes no part in CanClose.
        /// </summary>
        public bool UpdateSubsequentStops
        {
            get => _updateSubsequentStops;
            set
            {
                if (_updateSubsequentStops == value)
                {
                    return;
                }

                _updateSubsequentStops = value;
                OnPropertyChanged(nameof(UpdateSubsequentStops));
            }
        }

        public bool Wednesday
        {
            get => _wednesday;
            set
            {
                if (_wednesday == value)
                {
                    return;
                }

                SetProperty(ref _wednesday, value, () => CheckCanClose());
            }
        }

        /// <summary>
        /// Assigns and returns CanClose in one expression. All conditions must hold: nonzero
        /// TimeSaving, at least one selected vehicle type, positive start and end times, at least
        /// one weekday, no backward timing error and no running operation. Example: saving 1, one
        /// type selected, 700 to 900, only Monday, no error, idle gives true; clearing Monday makes
        /// it false. It enumerates PTVehicleTypes, so that collection must be non-null when this
        /// runs.
        /// </summary>
        public bool CheckCanClose() => CanClose = TimeSaving != 0 &&
                PTVehicleTypes.Any(x => x.IsSelected) &&
                TimeOfOperationFrom > 0 &&
                TimeOfOperationTo > 0 &&
                (Saturday || Sunday || Monday || Tuesday || Wednesday || Thursday || Friday) &&
                !BackwardTimingError &&
                !OperationInProgress;

        /// <summary>
        /// Re-evaluates on add, remove, replace or reset of the collection; a change to an item's
        /// IsSelected is not a collection change and does not raise this event.
        /// </summary>
        private void PTVehicleTypes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckCanClose();
        }

        private Guid _dialogHostId;
        /// <summary>
        /// Changing it only raises its own notification; it plays no part in CanClose.
        /// </summary>
        public Guid DialogHostId
        {
            get => _dialogHostId;
            set
            {
                if (_dialogHostId == value)
                {
                    return;
                }

                _dialogHostId = value;
                OnPropertyChanged(nameof(DialogHostId));
            }
        }

        private bool _isWmsChecked;
        public bool IsWmsChecked
        {
            get
            {
                return _isWmsChecked;
            }
            set
            {
                if (_isWmsChecked == value)
                {
                    return;
                }

                _isWmsChecked = value;
                OnPropertyChanged(nameof(IsWmsChecked));
            }
        }

        private AreaBaseShape _bufferedLine;
        /// <summary>
        /// Equals compares the shape through its own Equals; if that is not overridden, only a new
        /// instance counts as a change.
        /// </summary>
        public AreaBaseShape BufferedLine
        {
            get
            {
                return _bufferedLine;
            }
            set
            {
                if (Equals(_bufferedLine, value))
                {
                    return;
                }

                _bufferedLine = value;
                OnPropertyChanged(nameof(BufferedLine));
            }
        }

        /// <summary>
        /// Indicates whether the Entire Area Time Offset Settings is selected
        /// </summary>
        private bool isEntireAreaTimeOffsetSettingsSelected;
        /// <summary>
        /// Set to true by the constructor; this class does not clear
        /// IsCorridorTimeOffsetSettingsSelected when it changes, so the two flags are independent
        /// here.
        /// </summary>
        public bool IsEntireAreaTimeOffsetSettingsSelected
        {
            get
            {
                return isEntireAreaTimeOffsetSettingsSelected;
            }
            set
            {
                if (isEntireAreaTimeOffsetSettingsSelected == value)
                {
                    return;
                }

                isEntireAreaTimeOffsetSettingsSelected = value;
                OnPropertyChanged(nameof(IsEntireAreaTimeOffsetSettingsSelected));
            }
        }

        /// <summary>
        /// Indicates whether the Eidt Corridor Time Offset Settings is selected
        /// </summary>
        private bool isCorridorTimeOffsetSettingsSelected;
        /// <summary>
        /// Starts false; like the entire-area flag it only raises its own notification and takes no
        /// part in CanClose.
        /// </summary>
        public bool IsCorridorTimeOffsetSettingsSelected
        {
            get
            {
                return isCorridorTimeOffsetSettingsSelected;
            }
            set
            {
                if (isCorridorTimeOffsetSettingsSelected == value)
                {
                    return;
                }

                isCorridorTimeOffsetSettingsSelected = value;
                OnPropertyChanged(nameof(IsCorridorTimeOffsetSettingsSelected));
            }
        }

    }
}
