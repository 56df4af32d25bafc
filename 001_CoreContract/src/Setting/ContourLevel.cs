/*
 * Describes one contour band for display: a colour string that is persisted, plus a name and an
 * upper bound that exist only at run time. Each property raises PropertyChanged only when its
 * value actually changes, so bound views refresh without redundant events.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Core.Contract.Setting
{
    [System.Serializable]
    public class ContourLevel : Interfaces.Contour.IContourLevel, INotifyPropertyChanged
    {
        private string _color = "#FFFFFFFF";
        public string Color
        {
            get => _color;
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _name;
        /// <summary>
        /// XmlIgnore keeps Name and UpperValue out of XML output, so after a save and load only
        /// Color survives and the other two must be set again.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name,value))
                    return;

                _name = value;
                OnPropertyChanged();

            }
        }

        private double _upperValue;
        [XmlIgnore]
        public double UpperValue
        {
            get => _upperValue;
            set
            {
                // The check uses ==, under which NaN never equals itself, so assigning NaN again
                // still raises a notification.
                if (_upperValue == value)
                    return;

                _upperValue = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
