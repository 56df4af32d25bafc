/*
 * Entity for one origin point belonging to an OriginHeader, identified by the header id plus its
 * own OriginId. Its position is written through Location, while OriginConfiguration marks XCoord,
 * YCoord and LocationString as computed, so the database fills those in.
 */
using Core.Common.Extensions;
using Microsoft.SqlServer.Types;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>
    /// Class for the Origin includes origin id, origin header id and their required variables.
    /// </summary>
    public class Origin : IDataTableModel
    {
        public Origin()
        {
            // New origins weigh 1 unless a caller sets another factor, though the column still
            // allows null.
            WeightFactor = 1d;
        }

        #region Columns

        public int OriginHeaderId { get; set; }
        public int OriginId { get; set; }

        public string Name { get; set; }
        public bool Suspend { get; set; }
        public double? WeightFactor { get; set; }
        public string MatchId { get; set; }

        public DbGeometry Location { get; set; }

        /// <summary>
        /// Rebuilt from LocationString on every read, so it shows the value last read from the
        /// database, not changes made to Location since.
        /// </summary>
        public SqlGeometry LocationGeometry
        {
            get { return LocationString.ToSqlGeometry(); }
        }

        public double? XCoord { get; set; }
        public double? YCoord { get; set; }

        public string LocationString { get; private set; }

        #endregion

        #region Navigational Properties

        public virtual OriginHeader OriginHeader { get; set; }

    }
    #endregion
}
