/*
 * Entity recording one journey time for a result, with the journey type held both as an int and as
 * a JourneyTypeEnum value; its own id is the key, and Result is the navigation to the parent row.
 */
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data.Entities
{
    public class JourneyBreakDowns : IDataTableModel
    {
        #region Columns

        public int JourneyBreakDownId { get; set; }
        public int ResultHeaderId { get; set; }
        public int ResultId { get; set; }
        public int JourneyType{ get; set; }
        public Spitfire.Contract.JourneyType JourneyTypeEnum { get; set; }
        public double JourneyTime { get; set; }

        #endregion

        #region Navigational Properties

        public virtual Result Result { get; set; }

        #endregion
    }
}
