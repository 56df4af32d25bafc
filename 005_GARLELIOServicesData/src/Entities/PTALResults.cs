/*
 * Entity holding the TotalAccessibilityIndex of one origin within one PTALResultHeaders run; it
 * has no Origin navigation, but the header's OriginHeaderId together with this OriginId matches
 * Origin's composite key.
 */
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data.Entities
{
    public class PTALResults : IDataTableModel
    {
        #region Columns

        public int PTALResultHeaderId { get; set; }
        public int OriginId { get; set; }
        public double TotalAccessibilityIndex { get; set; }

        #endregion

        #region Navigational Properties


        #region New Section Properties

        public virtual PTALResultHeaders PTALResultHeaders { get; set; }

        #endregion

        #endregion
    }
}
