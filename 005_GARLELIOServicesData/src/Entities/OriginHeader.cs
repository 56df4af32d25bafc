/*
 * Entity heading a set of origins. Its constructor marks a new header as Importing with no
 * origins, and OriginHeaderConfiguration makes every Origin and every PTALResultHeaders row
 * require one OriginHeader through OriginHeaderId.
 */
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>
    /// Class for the Origin Header include Origin Header Id.
    /// </summary>
    public class OriginHeader : IDataTableModel, IHeaderedEntity
    {
        public OriginHeader()
        {
            // New headers start as Importing; CreatedOn is not set here and keeps its default
            // value until a caller assigns it.
            Status = RowStatus.Importing;
            Origins = new List<Origin>();
        }

        #region Columns

        public int OriginHeaderId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        public string Extent { get; set; }
        public DateTime CreatedOn { get; set; }
        public RowStatus Status { get; set; }
        #endregion
        #region Child entities
        public virtual ICollection<Origin> Origins { get; set; }
        #endregion
        #region Navigational Properties

        #region New Section Properties

        public virtual ICollection<PTALResultHeaders> PTALResultHeaders { get; set; }

        #endregion

        #endregion
    }
}
