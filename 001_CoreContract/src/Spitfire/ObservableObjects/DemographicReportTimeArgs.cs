/*
 * Observable time band with a start and an end. The owner can attach a callback that runs whenever
 * the end time really changes, letting it react to edits of any band in a list.
 */
using System;
using GalaSoft.MvvmLight;

namespace Core.Contract.Spitfire.ObservableObjects
{
    public class DemographicReportTimeArgs : ObservableObject
    {
        private double _fromTime;
        private double _toTime;
        private Action<DemographicReportTimeArgs> _OnToTimeChanged;

        public double FromTime
        {
            get => _fromTime;
            set
            {
                if (_fromTime == value) return;
                Set(ref _fromTime, value);
                RaisePropertyChanged(nameof(FromTime));
            }
        }

        public double ToTime
        {
            get => _toTime;
            set
            {
                // Returning early keeps the callback from firing when the same value is assigned
                // again.
                if (_toTime == value) return;
                Set(ref _toTime, value);
                // Runs after the new value is stored, so the handler reads the updated ToTime and
                // the current FromTime from the instance it receives.
                OnToTimeChanged?.Invoke(this);

                RaisePropertyChanged(nameof(ToTime));
            }
        }

        public Action<DemographicReportTimeArgs> OnToTimeChanged
        {
            get => _OnToTimeChanged;
            set
            {
                if (Equals(OnToTimeChanged, value)) return;
                _OnToTimeChanged = value;
                RaisePropertyChanged(nameof(OnToTimeChanged));
            }
        }
    }
}
