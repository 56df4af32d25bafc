/*
 * Adds the name, match id and Hansen weight column choices for OD imports on top of the point base
 * source's coordinate columns. Each setter ignores an equal string and notifies otherwise.
 * MatchUpColumns does not fill these, so they stay as the user or caller sets them.
 */
using System;
using PointMap.Wpf;

namespace Core.Contract.ImportingSources
{
    /// <summary>
    /// Deriving from this type makes IsSpitfireLayer true for it and its subclasses.
    /// </summary>
    [Serializable]
    public class ODImportingSource : ImportingPointBaseSource
    {
        private string _nameColumn;

        public string NameColumn
        {
            get => _nameColumn;

            set
            {
                if (string.Equals(_nameColumn, value))
                    return;

                _nameColumn = value;
                OnPropertyChanged(nameof(NameColumn));
            }
        }

        private string _matchIdColumn;

        public string MatchIdColumn
        {
            get => _matchIdColumn;
            set
            {
                if (string.Equals(_matchIdColumn, value))
                    return;

                _matchIdColumn = value;
                OnPropertyChanged(nameof(MatchIdColumn));
            }
        }

        private string _hansenWeightColumn;

        public string HansenWeightColumn
        {
            get => _hansenWeightColumn;
            set
            {
                if (string.Equals(_hansenWeightColumn, value))
                    return;

                _hansenWeightColumn = value;
                OnPropertyChanged(nameof(HansenWeightColumn));
            }
        }
    }
}
