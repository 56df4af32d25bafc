/*
 * Origin record for origin–destination data, with header and origin ids and a weight factor that
 * starts at 1.0. Its identifier is the match id when present, otherwise the origin id.
 */
using System;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class OriginContract : ODContract
    {
        #region Fields

        private int      _originHeaderId;
        private int      _originId;
        private double _weightFactor;

        #endregion

        #region Properties

        public int           OriginHeaderId { get { return _originHeaderId; } set { if (_originHeaderId == value) return; _originHeaderId = value; NotifyPropertyChanged(() => OriginHeaderId); } }
        public int           OriginId       { get { return _originId; } set { if (_originId == value) return; _originId = value; NotifyPropertyChanged(() => OriginId); } }
        public double WeightFactor
        {
            get => _weightFactor;
            set
            {
                if (_weightFactor == value) return;
                _weightFactor = value;
                NotifyPropertyChanged(() => WeightFactor);
            }
        }

        #endregion

        public OriginContract()
        {
            // Set through the property, so construction already raises one WeightFactor
            // notification.
            WeightFactor = 1.0;
        }

        protected override string GenerateId()
        {
            // A whitespace-only MatchId falls back to the number, so OriginId 7 gives "7".
            return !string.IsNullOrWhiteSpace(MatchId) ? MatchId : OriginId.ToString();
        }
    }
}
