/*
 * Gathers a user's choices for a backup or restore run: the mode, a saving address string, a
 * projection number, a speed unit, the settings and projections flags with their availability
 * flags, and the selected projects and addresses. It derives from MVVM Light's ViewModelBase, so
 * each setter stores its value through Set, which also raises PropertyChanged. The constructor
 * supplies empty collections. No setter here ties one property to another: for example, clearing
 * CanSettingBeSelected does not reset SettingsSelected.
 */
using System.Collections.ObjectModel;
using Core.Common.Enumerations;
using GalaSoft.MvvmLight;
using Project = Core.Contract.Project;

namespace Core.Contract.ImportingSources
{
    public class BackupRestoreModel : ViewModelBase
    {
        private BackupRestoreModes _backupRestoreMode;
        private string _backupSavingAddress;
        private int _projection;
        private bool _settingsSelected;
        private bool _projectionsSelected;
        private SpeedUnit _speedUnit;
        private bool _canProjectionsBeSelected;
        private bool _canSettingBeSelected;
        private ObservableCollection<Project> _selectedProjects;
        private ObservableCollection<string> _selectedAddresses;
        /// <summary>
        /// Starting both collections empty lets bindings and callers add items without a null
        /// check; the setters below can still replace them with null.
        /// </summary>
        public BackupRestoreModel()
        {
            SelectedProjects = new ObservableCollection<Project>();
            SelectedAddresses = new ObservableCollection<string>();
        }
        public BackupRestoreModes BackupRestoreMode
        {
            get
            {
                return _backupRestoreMode;
            }
            set
            {
                // The early return skips Set when nothing changed; Set itself compares with the
                // default equality comparer and raises nothing on equal values.
                if (_backupRestoreMode == value) return;
                Set(() => BackupRestoreMode, ref _backupRestoreMode, value);
                RaisePropertyChanged(() => BackupRestoreMode);
            }
        }
        public string BackupSavingAddress
        {
            get
            {
                return _backupSavingAddress;
            }
            set
            {
                if (string.Equals(_backupSavingAddress, value, System.StringComparison.Ordinal)) return;
                Set(() => BackupSavingAddress, ref _backupSavingAddress, value);
                RaisePropertyChanged(() => BackupSavingAddress);
            }
        }
        /// <summary>
        /// Projection is a plain integer that defaults to 0; nothing here validates its range.
        /// </summary>
        public int Projection
        {
            get
            {
                return _projection;
            }
            set
            {
                if (_projection == value) return;
                Set(() => Projection, ref _projection, value);
                RaisePropertyChanged(() => Projection);
            }
        }
        public bool SettingsSelected
        {
            get
            {
                return _settingsSelected;
            }
            set
            {
                if (_settingsSelected == value) return;
                Set(() => SettingsSelected, ref _settingsSelected, value);
                RaisePropertyChanged(() => SettingsSelected);
            }
        }

        /// <summary>
        /// Booleans start false, so both selection flags and both availability flags begin off
        /// until a caller sets them.
        /// </summary>
        public bool CanSettingBeSelected
        {
            get
            {
                return _canSettingBeSelected;
            }
            set
            {
                if (_canSettingBeSelected == value) return;
                Set(() => CanSettingBeSelected, ref _canSettingBeSelected, value);
                RaisePropertyChanged(() => CanSettingBeSelected);
            }
        }

        public bool ProjectionsSelected
        {
            get
            {
                return _projectionsSelected;
            }
            set
            {
                if (_projectionsSelected == value) return;
                Set(() => ProjectionsSelected, ref _projectionsSelected, value);
                RaisePropertyChanged(() => ProjectionsSelected);
            }
        }
        public bool CanProjectionsBeSelected
        {
            get
            {
                return _canProjectionsBeSelected;
            }
            set
            {
                if (_canProjectionsBeSelected == value) return;
                Set(() => CanProjectionsBeSelected, ref _canProjectionsBeSelected, value);
                RaisePropertyChanged(() => CanProjectionsBeSelected);
            }
        }
        /// <summary>
        /// SpeedUnit starts as default(SpeedUnit), the enum value 0.
        /// </summary>
        public SpeedUnit SpeedUnit
        {
            get
            {
                return _speedUnit;
            }
            set
            {
                if (_speedUnit == value) return;
                Set(() => SpeedUnit, ref _speedUnit, value);
                RaisePropertyChanged(() => SpeedUnit);
            }
        }
        /// <summary>
        /// Equality here is by reference, so only assigning a different collection instance
        /// notifies; adding or removing projects raises the collection's own CollectionChanged
        /// instead of PropertyChanged for this property.
        /// </summary>
        public ObservableCollection<Project> SelectedProjects
        {
            get
            {
                return _selectedProjects;
            }
            set
            {
                if (Equals(SelectedProjects, value)) return;
                Set(() => SelectedProjects, ref _selectedProjects, value);
                RaisePropertyChanged(() => SelectedProjects);
            }
        }
        public ObservableCollection<string> SelectedAddresses
        {
            get
            {
                return _selectedAddresses;
            }
            set
            {
                // The same reference rule as for SelectedProjects applies: PropertyChanged
                // listeners see a new list only when the instance is swapped.
                if (Equals(SelectedAddresses, value)) return;
                Set(() => SelectedAddresses, ref _selectedAddresses, value);
                RaisePropertyChanged(() => SelectedAddresses);
            }
        }
    }

}
