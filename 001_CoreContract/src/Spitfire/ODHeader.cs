/*
 * Describes a stored set of points of type T, together with its source, extent text, creation time
 * and projection identifiers; setters raise change notifications only when the value actually
 * differs.
 */
using System;
using System.Collections.Generic;
using Core.Common.Enumerations;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ODHeader<T> : BaseSpitfireDatabaseContractObject
    {
        private ODSource _source;
        private List<T> _points;

        /// <summary>
        /// CreatedOn takes the local time at construction, and Points starts as an empty list
        /// rather than null.
        /// </summary>
        public ODHeader()
        {
            CreatedOn = DateTime.Now;
            Points = new List<T>();
        }

        /// <summary>
        /// Same as the parameterless form, and also records the internal and external projection
        /// identifiers.
        /// </summary>
        public ODHeader(int internalProjection, int externalProjection)
        {
            CreatedOn = DateTime.Now;
            Points = new List<T>();
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public ODSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                if (_source == value)
                    return;
                _source = value;
                OnPropertyChanged(() => Source);
            }
        }

        public List<T> Points
        {
            get { return _points; }
            set
            {
                // List equality is by reference, so only assigning a different list instance
                // notifies; changes inside the list do not.
                if (Equals(Points, value))
                    return;
                _points = value;
                OnPropertyChanged(() => Points);
            }
        }

        private string _extent;
        public string Extent
        {
            get { return _extent; }
            set
            {
                if (string.Equals(_extent, value, StringComparison.Ordinal))
                    return;
                _extent = value;
                OnPropertyChanged(() => Extent);
            }
        }
    }
}
