/*
 * Records the selected stop code, stop name, latitude and longitude entries for an international
 * stops import, all as strings with no parsing or validation here. The constructor tags the source
 * as ImportType.InternationalStops and sets IsPointBase to false, even though the class derives
 * from ImportingPointBaseSource. Each setter compares ordinally and notifies only on a change.
 */
using System;
using System.ComponentModel;
using Core.Common.Enumerations;

namespace Core.Contract.ImportingSources
{
    [Serializable]
    public class InternationalStopImportingSource : ImportingPointBaseSource
    {
        private string _selectedStopCode;
        private string _selectedStopName;
        private string _selectedLatitude;
        private string _selectedLongitude;
        public InternationalStopImportingSource()
        {
            Type = ImportType.InternationalStops;
            IsPointBase = false;
        }

        public string SelectedStopCode
        {
            get => _selectedStopCode;
            set
            {
                if (string.Equals(_selectedStopCode, value, StringComparison.Ordinal)) return;
                _selectedStopCode = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedStopCode)));
            }
        }
        public string SelectedStopName
        {
            get => _selectedStopName;
            set
            {
                if (string.Equals(_selectedStopName, value, StringComparison.Ordinal)) return;
                _selectedStopName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedStopName)));
            }
        }
        /// <summary>
        /// The property is named SelectdLatitude, and the notification uses nameof, so a binding
        /// must use that exact spelling.
        /// </summary>
        public string SelectdLatitude
        {
            get => _selectedLatitude;
            set
            {
                if (string.Equals(_selectedLatitude, value, StringComparison.Ordinal)) return;
                _selectedLatitude = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectdLatitude)));
            }
        }
        public string SelectedLongitude
        {
            get => _selectedLongitude;
            // Values such as "12.5" and "12.50" count as different, since only the strings are
            // compared, not parsed numbers.
            set
            {
                if (string.Equals(_selectedLongitude, value, StringComparison.Ordinal)) return;
                _selectedLongitude = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedLongitude)));
            }
        }
    }
}
