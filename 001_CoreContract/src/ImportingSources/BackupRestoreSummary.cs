/*
 * Holds the outcome of a backup or restore for one project: its name, a project address string,
 * whether settings and projection were handled, whether it completed, and an error message. Each
 * setter compares the new value with the stored one and returns early when they match. A real
 * change always goes out through OnPropertyChanged, so PropertyChanged fires only then.
 */
using System;
using System.ComponentModel;

namespace Core.Contract.ImportingSources
{
    public class BackupRestoreSummary : INotifyPropertyChanged
    {
        private string _projectName;
        private string _backupRestoreProjectAddress;
        private bool _isSettingsBackedupRestored;
        private bool _isProjectionBackedupRestored;
        private bool _isCompleted;
        private string _error;

        /// <summary>
        /// The field target puts NonSerialized on the event's generated delegate field, so a
        /// serializer that honors the attribute skips the subscriber list instead of trying to
        /// serialize listeners.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                // Ordinal comparison is case-sensitive and treats null and empty as different:
                // replacing null with "" still raises a notification, while assigning null twice
                // raises only once.
                if (string.Equals(_projectName, value, StringComparison.Ordinal)) return;
                _projectName = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectName)));
            }
        }
        public string BackupRestoreProjectAddress
        {
            get
            {
                return _backupRestoreProjectAddress;
            }
            set
            {
                if (string.Equals(_backupRestoreProjectAddress, value, StringComparison.Ordinal)) return;
                _backupRestoreProjectAddress = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(BackupRestoreProjectAddress)));
            }
        }
        public bool IsSettingsBackedupRestored
        {
            get
            {
                return _isSettingsBackedupRestored;
            }
            set
            {
                // Booleans start false, so setting false on a fresh instance raises nothing.
                if (_isSettingsBackedupRestored == value) return;
                _isSettingsBackedupRestored = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSettingsBackedupRestored)));
            }
        }
        public bool IsProjectionBackedupRestored
        {
            get
            {
                return _isProjectionBackedupRestored;
            }
            set
            {
                if (_isProjectionBackedupRestored == value) return;
                _isProjectionBackedupRestored = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsProjectionBackedupRestored)));
            }
        }
        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            set
            {
                if (_isCompleted == value) return;
                _isCompleted = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCompleted)));
            }
        }
        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                // With an ordinal check, an Error that changes only in letter case, such as
                // "Failed" to "failed", still counts as a change and notifies.
                if (string.Equals(_error, value, StringComparison.Ordinal)) return;
                _error = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Error)));
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional invoke reads the delegate once, so with no subscribers this is
            // a no-op; because the method is protected, subclasses can raise their own property
            // names through it.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
