/*
 * Holds the list of named map scales and the selected zoom level item, and raises change
 * notifications through its base class. ApplyDefaultScales replaces the list with twenty levels
 * made by halving from a zoom level's upper value.
 */
using System;
using System.Collections.Generic;
using Core.Common.Mvvm;
using PointMap.Wpf;

namespace Core.Contract
{
    [Serializable]
	public class ScaleSettings: DataErrorInfoBase
    {
        #region Fields
		private const int NumberOfZoomLevels = 20;
        private List<ScaleItem> _scales;
        private ZoomLevelItem _selectedZoomLevelItem;
        #endregion

        #region Properties
        public List<ScaleItem> Scales
        {
            get { return _scales; }
            set
            {
                if (Equals(Scales, value)) return;

                Set(ref _scales, value);
                this.RaisePropertyChanged("Scales");
            }
        }

        public ZoomLevelItem SelectedZoomLevelItem
        {
            get { return _selectedZoomLevelItem; }
            set
            {
                if (Equals(_selectedZoomLevelItem, value)) return;

                Set(ref _selectedZoomLevelItem, value);
                this.RaisePropertyChanged("SelectedZoomLevelItem");
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// For example, an upper value of 1000 gives Level 1 = 1000, Level 2 = 500 and Level 3 =
        /// 250, down to Level 20 = 1000 / 2^19 ≈ 0.0019, which is stored as 0 after rounding to two
        /// decimals. The new list is assigned through Scales so listeners are notified.
        /// </summary>
        public void ApplyDefaultScales(ZoomLevelItem value)
        {
            var scales = new List<ScaleItem>(NumberOfZoomLevels);
            var scale = value.UpperValue;

			for (var i = 0; i < NumberOfZoomLevels; i++)
            {
                // Only the stored copy is rounded. scale keeps full precision, so rounding error
                // does not build up from one level to the next.
                scales.Add(new ScaleItem("Level " + (i + 1), Math.Round(scale, 2)));
                scale /= 2;
            }

            Scales = scales;
        }
        #endregion
    }
}
