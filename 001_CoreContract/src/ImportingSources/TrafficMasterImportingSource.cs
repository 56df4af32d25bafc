/*
 * Configures a road-link import by mapping source columns to a link id and to eight speed slots
 * (six car slots, cycle and walk). Each slot has a forward column, a both-directions flag and a
 * reverse column. While the flag is set, the reverse getter returns the forward column instead of
 * its own stored value. For that reason, changing either the forward column or the flag also
 * raises a change for the reverse property. MatchUpColumns runs the base matching, then fills
 * these slots by case-insensitive substring search over the preview's numeric columns. A matching
 * reverse column also clears the slot's flag.
 */
using Core.Contract.Helpers;
using Core.Common.Enumerations;
using System;
using System.Linq;

namespace Core.Contract.ImportingSources
{
    /// <summary>
    /// Under [Serializable] the backing fields are what gets serialized, including the direction
    /// flags and any reverse column stored while its flag was set.
    /// </summary>
    [Serializable]
    public class TrafficMasterImportingSource : ImportingSource
    {
        #region Fields

        /// <summary>
        /// The reverse backing fields keep an explicitly chosen column. They are read only when
        /// their slot's both-directions flag is false; otherwise the value stays stored but hidden.
        /// </summary>
        private string _selectedReverseCarSpeed;

        private string _selectedRevCar2;
        private string _selectedRevCar3;
        private string _selectedRevCar4;
        private string _selectedRevCar5;
        private string _selectedRevCar6;
        private string _selectedReverseCycleSpeed;
        private string _selectedReverseWalkSpeed;
        private string _selectedRoadLinkId;
        private string _selectedCarSpeed;
        /// <summary>
        /// Each flag pairs with the string field just above it and decides whether that slot's
        /// reverse getter mirrors the forward column.
        /// </summary>
        private bool _carSpeedBothDirectionChecked;
        private string _selectedCar2;
        private bool _car2BothDirectionChecked;
        private string _selectedCar3;
        private bool _car3BothDirectionChecked;
        private string _selectedCar4;
        private bool _car4BothDirectionChecked;
        private string _selectedCar5;
        private bool _car5BothDirectionChecked;
        private string _selectedCar6;
        private bool _car6BothDirectionChecked;
        private string _selectedCycleSpeed;
        private bool _cycleSpeedBothDirectionChecked;
        private string _selectedWalkSpeed;
        private bool _walkSpeedBothDirectionChecked;

        #endregion

        #region Constructors

        /// <summary>
        /// The flags start true, so before any matching each reverse property simply reports its
        /// forward column.
        /// </summary>
        public TrafficMasterImportingSource()
        {
            Type = ImportType.TrafficMaster;
            IsPointBase = false;

            // These assignments go through the setters. Because the backing bools start false,
            // each one counts as a change and raises notifications for the flag and its reverse
            // property.
            CarSpeedBothDirectionChecked = true;
            Car2BothDirectionChecked = true;
            Car3BothDirectionChecked = true;
            Car4BothDirectionChecked = true;
            Car5BothDirectionChecked = true;
            Car6BothDirectionChecked = true;
            CycleSpeedBothDirectionChecked = true;
            WalkSpeedBothDirectionChecked = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Selected Road link Id
        /// </summary>

        public string SelectedRoadLinkId
        {
            get { return _selectedRoadLinkId; }
            set
            {
                if (string.Equals(_selectedRoadLinkId, value, StringComparison.Ordinal))
                    return;
                _selectedRoadLinkId = value;
                OnPropertyChanged(nameof(SelectedRoadLinkId));
            }
        }

        /// <summary>
        /// The setter also notifies SelectedReverseCarSpeed because, while the flag is set, the
        /// reverse getter returns this value. Without the extra event, bound views would keep
        /// showing the old reverse column.
        /// </summary>
        public string SelectedCarSpeed
        {
            get { return _selectedCarSpeed; }
            set
            {
                if (string.Equals(_selectedCarSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedCarSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseCarSpeed));
                OnPropertyChanged(nameof(SelectedCarSpeed));
            }
        }

        /// <summary>
        /// Toggling the flag switches the reverse getter between the stored reverse column and the
        /// forward column, so the reverse property is announced as changed too.
        /// </summary>
        public bool CarSpeedBothDirectionChecked
        {
            get { return _carSpeedBothDirectionChecked; }
            set
            {
                if (_carSpeedBothDirectionChecked == value)
                    return;
                _carSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedReverseCarSpeed));
                OnPropertyChanged(nameof(CarSpeedBothDirectionChecked));
            }
        }

        public string SelectedReverseCarSpeed
        {
            // Example: with SelectedCarSpeed "SpeedA", a stored reverse of "SpeedB" and the flag
            // true, this returns "SpeedA"; after the flag is set false it returns "SpeedB".
            get { return !CarSpeedBothDirectionChecked ? _selectedReverseCarSpeed : SelectedCarSpeed; }
            set
            {
                // The comparison is against the backing field, not the getter's result. Assigning
                // "SpeedA" while the getter already shows "SpeedA" still stores it if the field
                // held something else.
                if (string.Equals(_selectedReverseCarSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedReverseCarSpeed = value;
                // The event fires even while the flag is set, although the getter's output does
                // not change until the flag is cleared.
                OnPropertyChanged(nameof(SelectedReverseCarSpeed));
            }
        }


        /// <summary>
        /// The car 2 to 6, cycle and walk slots repeat the same forward, flag and reverse trio.
        /// Only the naming differs: the car slots use SelectedRevCarN, while cycle and walk use
        /// SelectedReverse.
        /// </summary>
        public string SelectedCar2
        {
            get { return _selectedCar2; }
            set
            {
                if (string.Equals(_selectedCar2, value, StringComparison.Ordinal))
                    return;
                _selectedCar2 = value;
                OnPropertyChanged(nameof(SelectedRevCar2));
                OnPropertyChanged(nameof(SelectedCar2));
            }
        }

        public bool Car2BothDirectionChecked
        {
            get { return _car2BothDirectionChecked; }
            set
            {
                if (_car2BothDirectionChecked == value)
                    return;
                _car2BothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedRevCar2));
                OnPropertyChanged(nameof(Car2BothDirectionChecked));
            }
        }

        public string SelectedRevCar2
        {
            // Same mirroring rule as SelectedReverseCarSpeed: the stored _selectedRevCar2 matters
            // only once Car2BothDirectionChecked is false.
            get { return !Car2BothDirectionChecked ? _selectedRevCar2 : SelectedCar2; }
            set
            {
                if (string.Equals(_selectedRevCar2, value, StringComparison.Ordinal))
                    return;
                _selectedRevCar2 = value;
                OnPropertyChanged(nameof(SelectedRevCar2));
            }
        }


        public string SelectedCar3
        {
            get { return _selectedCar3; }
            set
            {
                if (string.Equals(_selectedCar3, value, StringComparison.Ordinal))
                    return;
                _selectedCar3 = value;
                OnPropertyChanged(nameof(SelectedRevCar3));
                OnPropertyChanged(nameof(SelectedCar3));
            }
        }

        public bool Car3BothDirectionChecked
        {
            get { return _car3BothDirectionChecked; }
            set
            {
                if (_car3BothDirectionChecked == value)
                    return;
                _car3BothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedRevCar3));
                OnPropertyChanged(nameof(Car3BothDirectionChecked));
            }
        }

        public string SelectedRevCar3
        {
            get { return !Car3BothDirectionChecked ? _selectedRevCar3 : SelectedCar3; }
            set
            {
                if (string.Equals(_selectedRevCar3, value, StringComparison.Ordinal))
                    return;
                _selectedRevCar3 = value;
                OnPropertyChanged(nameof(SelectedRevCar3));
            }
        }


        public string SelectedCar4
        {
            get { return _selectedCar4; }
            set
            {
                if (string.Equals(_selectedCar4, value, StringComparison.Ordinal))
                    return;
                _selectedCar4 = value;
                OnPropertyChanged(nameof(SelectedRevCar4));
                OnPropertyChanged(nameof(SelectedCar4));
            }
        }

        public bool Car4BothDirectionChecked
        {
            get { return _car4BothDirectionChecked; }
            set
            {
                if (_car4BothDirectionChecked == value)
                    return;
                _car4BothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedRevCar4));
                OnPropertyChanged(nameof(Car4BothDirectionChecked));
            }
        }

        public string SelectedRevCar4
        {
            get { return !Car4BothDirectionChecked ? _selectedRevCar4 : SelectedCar4; }
            set
            {
                if (string.Equals(_selectedRevCar4, value, StringComparison.Ordinal))
                    return;
                _selectedRevCar4 = value;
                OnPropertyChanged(nameof(SelectedRevCar4));
            }
        }



        public string SelectedCar5
        {
            get { return _selectedCar5; }
            set
            {
                if (string.Equals(_selectedCar5, value, StringComparison.Ordinal))
                    return;
                _selectedCar5 = value;
                OnPropertyChanged(nameof(SelectedRevCar5));
                OnPropertyChanged(nameof(SelectedCar5));
            }
        }

        public bool Car5BothDirectionChecked
        {
            get { return _car5BothDirectionChecked; }
            set
            {
                if (_car5BothDirectionChecked == value)
                    return;
                _car5BothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedRevCar5));
                OnPropertyChanged(nameof(Car5BothDirectionChecked));
            }
        }

        public string SelectedRevCar5
        {
            get { return !Car5BothDirectionChecked ? _selectedRevCar5 : SelectedCar5; }
            set
            {
                if (string.Equals(_selectedRevCar5, value, StringComparison.Ordinal))
                    return;
                _selectedRevCar5 = value;
                OnPropertyChanged(nameof(SelectedRevCar5));
            }
        }


        public string SelectedCar6
        {
            get { return _selectedCar6; }
            set
            {
                if (string.Equals(_selectedCar6, value, StringComparison.Ordinal))
                    return;
                _selectedCar6 = value;
                OnPropertyChanged(nameof(SelectedRevCar6));
                OnPropertyChanged(nameof(SelectedCar6));
            }
        }

        public bool Car6BothDirectionChecked
        {
            get { return _car6BothDirectionChecked; }
            set
            {
                if (_car6BothDirectionChecked == value)
                    return;
                _car6BothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedRevCar6));
                OnPropertyChanged(nameof(Car6BothDirectionChecked));
            }
        }

        public string SelectedRevCar6
        {
            get { return !Car6BothDirectionChecked ? _selectedRevCar6 : SelectedCar6; }
            set
            {
                if (string.Equals(_selectedRevCar6, value, StringComparison.Ordinal))
                    return;
                _selectedRevCar6 = value;
                OnPropertyChanged(nameof(SelectedRevCar6));
            }
        }


        /// <summary>
        /// The cycle slot follows the car pattern. MatchUpColumns never assigns it, so it keeps
        /// whatever was set elsewhere.
        /// </summary>
        public string SelectedCycleSpeed
        {
            get { return _selectedCycleSpeed; }
            set
            {
                if (string.Equals(_selectedCycleSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedCycleSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseCycleSpeed));
                OnPropertyChanged(nameof(SelectedCycleSpeed));
            }
        }

        public bool CycleSpeedBothDirectionChecked
        {
            get { return _cycleSpeedBothDirectionChecked; }
            set
            {
                if (_cycleSpeedBothDirectionChecked == value)
                    return;
                _cycleSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedReverseCycleSpeed));
                OnPropertyChanged(nameof(CycleSpeedBothDirectionChecked));
            }
        }

        public string SelectedReverseCycleSpeed
        {
            get { return !CycleSpeedBothDirectionChecked ? _selectedReverseCycleSpeed : SelectedCycleSpeed; }
            set
            {
                if (string.Equals(_selectedReverseCycleSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedReverseCycleSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseCycleSpeed));
            }
        }


        /// <summary>
        /// The walk slot is likewise left untouched by MatchUpColumns and mirrors its forward
        /// column until its flag is cleared.
        /// </summary>
        public string SelectedWalkSpeed
        {
            get { return _selectedWalkSpeed; }
            set
            {
                if (string.Equals(_selectedWalkSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedWalkSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseWalkSpeed));
                OnPropertyChanged(nameof(SelectedWalkSpeed));
            }
        }

        public bool WalkSpeedBothDirectionChecked
        {
            get { return _walkSpeedBothDirectionChecked; }
            set
            {
                if (_walkSpeedBothDirectionChecked == value)
                    return;
                _walkSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(SelectedReverseWalkSpeed));
                OnPropertyChanged(nameof(WalkSpeedBothDirectionChecked));
            }
        }

        public string SelectedReverseWalkSpeed
        {
            get { return !WalkSpeedBothDirectionChecked ? _selectedReverseWalkSpeed : SelectedWalkSpeed; }
            set
            {
                if (string.Equals(_selectedReverseWalkSpeed, value, StringComparison.Ordinal))
                    return;
                _selectedReverseWalkSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseWalkSpeed));
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Applies name-based defaults on top of the base matching. Each pattern is looked for as a
        /// lowercase substring of the numeric column names, and the first hit in column order is
        /// assigned with its original casing. Slots with no hit keep their previous values.
        /// </summary>
        public override void MatchUpColumns()
        {
            // The base runs first, so any assignment below to the same properties overrides what
            // the base chose.
            base.MatchUpColumns();

            // Only numeric columns are candidates. DataType.ToString() gives the full type name,
            // such as "System.Double", which is what IsNumericType receives. PreviewRows must
            // already be populated, since its Columns are read directly.
            var columnNames = PreviewRows.Columns.Cast<System.Data.DataColumn>().Where(c => DataTypeHelper.IsNumericType(c.DataType.ToString()))
                .Select(c => c.ColumnName)
                .ToArray();
            // Any followed by First scans the names twice, and the result is the first match in
            // column order. Example: "PeakAm0709MonFriA_kph" lowercases to a string containing the
            // pattern, so SelectedCarSpeed becomes "PeakAm0709MonFriA_kph" unchanged.
            if (columnNames.Any(n => n.ToLower().Contains("peakam0709monfria")))
            {
                SelectedCarSpeed = columnNames.First(n => n.ToLower().Contains("peakam0709monfria"));
            }

            // The reverse column is stored before the flag is cleared. Clearing the flag then
            // raises a second notification, at which point the getter starts returning the stored
            // value. If there is no "b" match, the flag stays as it was, so by default reverse
            // mirrors forward.
            if (columnNames.Any(n => n.ToLower().Contains("peakam0709monfrib")))
            {
                SelectedReverseCarSpeed = columnNames.First(n => n.ToLower().Contains("peakam0709monfrib"));
                CarSpeedBothDirectionChecked = false;
            }

            // If only the "b" pattern matches for a slot, the reverse column is set and the flag
            // cleared while the forward column keeps its prior value, possibly null.
            if (columnNames.Any(n => n.ToLower().Contains("peakpm1619monfria")))
            {
                SelectedCar2 = columnNames.First(n => n.ToLower().Contains("peakpm1619monfria"));
            }

            if (columnNames.Any(n => n.ToLower().Contains("peakpm1619monfrib")))
            {
                SelectedRevCar2 = columnNames.First(n => n.ToLower().Contains("peakpm1619monfrib"));
                Car2BothDirectionChecked = false;
            }

            // Every pair follows the same rule: the "a" pattern fills the forward column and the
            // "b" pattern fills the reverse column and clears the flag.
            if (columnNames.Any(n => n.ToLower().Contains("offpeak1016monfria")))
            {
                SelectedCar3 = columnNames.First(n => n.ToLower().Contains("offpeak1016monfria"));
            }

            if (columnNames.Any(n => n.ToLower().Contains("offpeak1016monfrib")))
            {
                SelectedRevCar3 = columnNames.First(n => n.ToLower().Contains("offpeak1016monfrib"));
                Car3BothDirectionChecked = false;
            }

            if (columnNames.Any(n => n.ToLower().Contains("eveningspeed1923everydaya")))
            {
                SelectedCar4 = columnNames.First(n => n.ToLower().Contains("eveningspeed1923everydaya"));

            }

            if (columnNames.Any(n => n.ToLower().Contains("eveningspeed1923everydayb")))
            {
                SelectedRevCar4 = columnNames.First(n => n.ToLower().Contains("eveningspeed1923everydayb"));
                // This method never sets a flag back to true, so a flag cleared by an earlier call
                // stays cleared even when a later preview has no matching "b" column.
                Car4BothDirectionChecked = false;
            }

            if (columnNames.Any(n => n.ToLower().Contains("nighttime0004everydaya")))
            {
                SelectedCar5 = columnNames.First(n => n.ToLower().Contains("nighttime0004everydaya"));
            }

            if (columnNames.Any(n => n.ToLower().Contains("nighttime0004everydayb")))
            {
                SelectedRevCar5 = columnNames.First(n => n.ToLower().Contains("nighttime0004everydayb"));
                Car5BothDirectionChecked = false;
            }

            // The weekend patterns are shorter substrings, but the matching is the same
            // case-insensitive Contains test, so any numeric column name that contains them
            // qualifies.
            if (columnNames.Any(n => n.ToLower().Contains("weekend0719a")))
            {
                SelectedCar6 = columnNames.First(n => n.ToLower().Contains("weekend0719a"));
            }

            if (columnNames.Any(n => n.ToLower().Contains("weekend0719b")))
            {
                // Car 6 is the last slot handled here. The cycle and walk slots and
                // SelectedRoadLinkId get no name-based default in this method.
                SelectedRevCar6 = columnNames.First(n => n.ToLower().Contains("weekend0719b"));
                Car6BothDirectionChecked = false;
            }
        }

        #endregion
    }
}
