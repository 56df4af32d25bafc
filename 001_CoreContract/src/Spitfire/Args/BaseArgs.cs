using System;
using GalaSoft.MvvmLight;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Base of argument objects that carry the project's internal projection and the external
    /// projection of the data they bring in; setters notify only on a real change.
    /// </summary>
    [Serializable]
    public abstract class BaseArgs : ObservableObject
    {
        private int _internalProjection;
        private int _externalProjection;

        public int InternalProjection
        {
            get => _internalProjection;
            set
            {
                if (_internalProjection == value) return;
                _internalProjection = value;
                RaisePropertyChanged(nameof(InternalProjection));
            }
        }

        public int ExternalProjection
        {
            get => _externalProjection;
            set
            {
                if (_externalProjection == value) return;
                _externalProjection = value;
                RaisePropertyChanged(nameof(ExternalProjection));
            }
        }
    }
}
