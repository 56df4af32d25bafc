/*
 * Adds a name, a suspend flag and change notification to a map point. The Id has no storage of its
 * own: every read calls the virtual GenerateId, which by default returns the inherited MatchId.
 * Subclasses can change how ids are formed by overriding it. The event is excluded from binary
 * serialization, so subscribers are not written out with the point.
 */
using System;
using System.ComponentModel;
using Core.Common;
using Core.Common.Reflection;
using PointMap.Geometry;
using PointMap.Helpers;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ODContract : BasemapPoint, INotifyPropertyChanged
    {
        #region Properties

        public string Name
        {
            get { return this._name; }
            set
            {
                if (string.Equals(this._name, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public bool Suspend
        {
            get { return this._suspend; }
            set
            {
                if (this._suspend == value)
                {
                    return;
                }
                this._suspend = value;
                this.RaisePropertyChanged("Suspend");
            }
        }

        
        /// <summary>
        /// Id has no setter and raises no event of its own, so a change to MatchId does not notify
        /// views bound to Id.
        /// </summary>
        [NewProp(typeof(Int32))]
        public string Id
        {
            get
            {
                return GenerateId();
            }
        }

        /// <summary>
        /// The point as Well-Known Text, e.g. X 1.5, Y 2 gives "POINT (1.5 2)".
        /// </summary>
        public string LocationWKT => FormattableString.Invariant($"POINT ({XCoord} {YCoord})");

        #endregion

        #region Events

        /// <summary>
        /// Handlers usually belong to views that are not serializable, so keeping them out lets the
        /// point be serialized while it is bound.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        protected virtual string GenerateId()
        {
            return this.MatchId;
        } 

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => RaisePropertyChanged(propertyName);

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null reference during the call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Private Fields

        private string _name;

        private bool _suspend;
        
        #endregion
    }
}
