// Replacement for the PointMap map library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PointMap.Geometry
{
    /// <summary>A point in the projected map coordinates, with an id and an optional match id.</summary>
    [Serializable]
    public class BasemapPoint : INotifyPropertyChanged
    {
        public BasemapPoint()
        {
        }

        public BasemapPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>The same value as <see cref="X"/>.</summary>
        public double XCoord
        {
            get => X;
            set => X = value;
        }

        /// <summary>The same value as <see cref="Y"/>.</summary>
        public double YCoord
        {
            get => Y;
            set => Y = value;
        }

        public int Id { get; set; }

        /// <summary>An id from the user's data used to match points, or empty.</summary>
        public string MatchId { get; set; }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The location as a pair (X, Y), e.g. to find points at the same place.</summary>
        public KeyValuePair<double, double> ToKVP()
        {
            return new KeyValuePair<double, double>(X, Y);
        }

        /// <summary>Raises PropertyChanged for the property the expression names, e.g. () => Name.</summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (propertyExpression?.Body as MemberExpression)
                ?? throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
