/*
 * Destination record for origin–destination data. It holds header and destination ids, a
 * description, three generic string, number and date slots, and an optional Hansen weight. Each
 * setter stores a value and raises a change notification only when the value differs from the
 * current one. The record's identifier is its match id when present, otherwise its destination id.
 */
using System;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class DestinationContract : ODContract
    {
        #region Fields

        private int      _destinationHeaderId;
        private int      _destinationId;
        private string   _destinationDescription;
        /// <summary>
        /// The Str, Float and Date slots have no meaning inside this class; each follows the same
        /// compare, store, notify pattern.
        /// </summary>
        private string _str1;
        private string _str2;
        private string _str3;
        private double _float1;
        private double _float2;
        private double _float3;
        private DateTime _date1;
        private DateTime _date2;
        private DateTime _date3;
        /// <summary>
        /// Null means no Hansen weight was supplied, which stays distinct from zero.
        /// </summary>
        private double? _hansenWeight;

        #endregion

        #region Properties

        /// <summary>
        /// Integer ids use == checks, so assigning the same id again raises no notification.
        /// </summary>
        public int    DestinationHeaderId { get { return _destinationHeaderId; } set { if (_destinationHeaderId == value) return; _destinationHeaderId = value; NotifyPropertyChanged(() => DestinationHeaderId); } }
        public int    DestinationId { get { return _destinationId; } set { if (_destinationId == value) return; _destinationId = value; NotifyPropertyChanged(() => DestinationId); } }
        public string Description
        {
            get { return _destinationDescription; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing only the letter case still
                // counts as a change and notifies.
                if (string.Equals(_destinationDescription, value, StringComparison.Ordinal)) return;
                _destinationDescription = value;
                NotifyPropertyChanged(() => Description);
            }
        }

        public string Str1
        {
            get => _str1;
            set
            {
                if (string.Equals(_str1, value, StringComparison.Ordinal)) return;
                _str1 = value;
                NotifyPropertyChanged(() => Str1);
            }
        }

        public string Str2
        {
            get => _str2;
            set
            {
                if (string.Equals(_str2, value, StringComparison.Ordinal)) return;
                _str2 = value;
                NotifyPropertyChanged(() => Str2);
            }
        }

        public string Str3
        {
            get => _str3;
            set
            {
                if (string.Equals(_str3, value, StringComparison.Ordinal)) return;
                _str3 = value;
                NotifyPropertyChanged(() => Str3);
            }
        }

        public double Float1
        {
            get => _float1;
            set
            {
                // Plain double equality applies. Assigning NaN always notifies, because NaN never
                // equals itself, while 0.0 and -0.0 count as equal and do not.
                if (_float1 == value) return;
                _float1 = value;
                NotifyPropertyChanged(() => Float1);
            }
        }

        public double Float2
        {
            get => _float2;
            set
            {
                if (_float2 == value) return;
                _float2 = value;
                NotifyPropertyChanged(() => Float2);
            }
        }

        public double Float3
        {
            get => _float3;
            set
            {
                if (_float3 == value) return;
                _float3 = value;
                NotifyPropertyChanged(() => Float3);
            }
        }

        public DateTime Date1
        {
            get => _date1;
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind is
                // treated as unchanged and is not stored.
                if (DateTime.Equals(_date1, value)) return;
                _date1 = value;
                NotifyPropertyChanged(() => Date1);
            }
        }

        public DateTime Date2
        {
            get => _date2;
            set
            {
                if (DateTime.Equals(_date2, value)) return;
                _date2 = value;
                NotifyPropertyChanged(() => Date2);
            }
        }

        public DateTime Date3
        {
            get => _date3;
            set
            {
                if (DateTime.Equals(_date3, value)) return;
                _date3 = value;
                NotifyPropertyChanged(() => Date3);
            }
        }

        public double? HansenWeight
        {
            get => _hansenWeight;
            set
            {
                // The static Equals boxes both nullable values. Null to null is no change, but
                // null to 0 is a change and notifies.
                if (Equals(HansenWeight, value)) return;
                _hansenWeight = value;
                NotifyPropertyChanged(() => HansenWeight);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// MatchId wins when it has non-whitespace text; otherwise the number is used, so MatchId "
        /// " with DestinationId 42 gives "42".
        /// </summary>
        protected override string GenerateId()
        {
            return !string.IsNullOrWhiteSpace(MatchId) ? MatchId : DestinationId.ToString();
        }

        #endregion
    }
}
