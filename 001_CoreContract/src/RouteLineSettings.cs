/*
 * Display settings for route lines: a connection distance, which its attributes limit to 1 through
 * 10,000, and a line colour. Both setters skip unchanged values and otherwise raise a change
 * notification through DataErrorInfoBase.
 */
using System;
using System.Linq;
using System.Windows.Media;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="RouteLineSettings" />.
    /// </summary>
    [Serializable]
    public class RouteLineSettings : Common.Mvvm.DataErrorInfoBase
    {
        /// <summary>
        /// Unsigned, so negative distances cannot be stored; zero can be, but it falls below the
        /// Min(1) rule.
        /// </summary>
        private uint connectionDistance;

        private Color routeLineColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="RouteLineSettings"/> class.
        /// </summary>
        public RouteLineSettings()
        {
            ConnectionDistance = 100;
            // FromRgb sets alpha to 255, so the default colour is fully opaque.
            RouteLineColor = Color.FromRgb(3, 169, 244);
        }

        /// <summary>
        /// Gets or sets the ConnectionDistance.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataAnnotationsExtensions.Min(1, ErrorMessage = "Must be greater than 0.")]
        [DataAnnotationsExtensions.Max(10000, ErrorMessage = "Must be lower than 10,000.")]
        public uint ConnectionDistance
        {
            get
            {
                return this.connectionDistance;
            }

            set
            {
                // Compares the plain value; only a different distance raises the event.
                if (this.connectionDistance == value)
                {
                    return;
                }

                this.connectionDistance = value;
                this.RaisePropertyChanged(nameof(ConnectionDistance));
            }
        }

        /// <summary>
        /// Gets or sets the RouteLineColor.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public Color RouteLineColor
        {
            get
            {
                return this.routeLineColor;
            }

            set
            {
                // The static Color.Equals compares channel values, so assigning an equal colour
                // built elsewhere raises no notification.
                if (Color.Equals(this.routeLineColor, value))
                {
                    return;
                }

                this.routeLineColor = value;
                this.RaisePropertyChanged(nameof(RouteLineColor));
            }
        }
    }
}
