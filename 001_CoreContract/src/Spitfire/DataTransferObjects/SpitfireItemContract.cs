/*
 * Bindable list item with a name, description, count, numeric id, type and selection flag. Each
 * setter raises a property-changed notification only when the new value differs from the stored
 * one. The id-and-name constructor goes through the setters, so notifications can fire during
 * construction. Selected notifies twice, once by name and once through the lambda overload.
 */
using System.Diagnostics.CodeAnalysis;
using PointMap.Wpf;

namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class SpitfireItemContract : ObservableObject
    {
        private bool _selected;
        private string _name;
        private string _description;
        private int _count;
        private int _id;
        private SpitfireType _spitfireType;

        /// <summary>
        /// Assigns Name before Id. With an Id of 0 the Id setter returns early because the field
        /// already holds 0, so no Id notification is raised.
        /// </summary>
        public SpitfireItemContract(int id, string name)
        {
            Name = name;
            Id = id;
        }

        public SpitfireItemContract()
        {
        }

        public string Name
        {
            get => _name;
            set
            {
                // The static string.Equals compares ordinally, so names that differ only in case
                // count as a change.
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value)) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public int Count
        {
            get => _count;
            set
            {
                if (_count == value) return;
                _count = value;
                OnPropertyChanged(nameof(Count));
            }
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public SpitfireType SpitfireType
        {
            get => _spitfireType;
            set
            {
                if (_spitfireType == value) return;
                _spitfireType = value;
                OnPropertyChanged(nameof(SpitfireType));
            }
        }

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                _selected = value;
                OnPropertyChanged(nameof(Selected));
                // Second notification for the same property, sent through the expression overload
                // after the name-based one.
                RaisePropertyChanged(() => Selected);
            }
        }
    }
}
