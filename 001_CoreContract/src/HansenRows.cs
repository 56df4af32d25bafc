using System;
using System.ComponentModel;

namespace Core.Contract
{
    /// <summary>
    /// Defines the <see cref="HansenRows" />.
    /// </summary>
    [Serializable]
    public class HansenRows : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the All.
        /// </summary>
        public float All { get; set; }

        /// <summary>
        /// Gets or sets the Male.
        /// </summary>
        public float Male { get; set; }

        /// <summary>
        /// Gets or sets the Female.
        /// </summary>
        public float Female { get; set; }

        /// <summary>
        /// Gets or sets the InnerLondon.
        /// </summary>
        public float InnerLondon { get; set; }

        /// <summary>
        /// Gets or sets the OuterLondon.
        /// </summary>
        public float OuterLondon { get; set; }

        /// <summary>
        /// Gets or sets the Metropolitan.
        /// </summary>
        public float Metropolitan { get; set; }

        /// <summary>
        /// Gets or sets the UrbanOver25k.
        /// </summary>
        public float UrbanOver25k { get; set; }

        /// <summary>
        /// Gets or sets the UrbanUnder25k.
        /// </summary>
        public float UrbanUnder25k { get; set; }

        /// <summary>
        /// Gets or sets the Bus.
        /// </summary>
        public float Bus { get; set; }

        /// <summary>
        /// Gets or sets the LightRail.
        /// </summary>
        public float LightRail { get; set; }

        /// <summary>
        /// Gets or sets the Rail.
        /// </summary>
        public float Rail { get; set; }

        /// <summary>
        /// Gets or sets the Taxi.
        /// </summary>
        public float Taxi { get; set; }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
