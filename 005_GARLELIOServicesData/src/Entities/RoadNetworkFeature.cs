/*
 * Holds one road link of a road network as loaded through Entity Framework: its identifiers,
 * codes, per-mode speeds in forward and reverse pairs, a spatial location and its restrictions.
 * LocationString, ShortRoadLinkId and HasRestriction are marked as computed in the configuration,
 * so the database fills them and saves never write them. LocationGeometry converts LocationString
 * on each read.
 */
using Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Diagnostics.CodeAnalysis;
using GARLELIO.Services.Data.Contract;

using Microsoft.SqlServer.Types;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkFeature : IDataTableModel
    {

        public RoadNetworkFeature()
        {
            // The restriction list starts empty, so callers can add to it on a new feature without
            // a null check.
            this.RoadNetworkFeatureRestrictions = new List<RoadNetworkFeatureRestriction>();
        }

        public int RoadNetworkId { get; set; }
        public int RoadFeatureId { get; set; }
        public string RoadLinkId { get; set; }
        public string USRN { get; set; }
		public Nullable<int> Code { get; set; }
		public string Name { get; set; }
		public String Number { get; set; }
		public Nullable<int> Nature { get; set; }
		public Nullable<int> Direction { get; set; }
		public Nullable<int> Type { get; set; }
		public Nullable<int> AGradeSeparation { get; set; }
		public Nullable<int> BGradeSeparation { get; set; }
		public Nullable<double> Length { get; set; }
		public Nullable<double> CarSpeed { get; set; }
		public Nullable<double> ReverseCarSpeed { get; set; }
		public Nullable<double> CycleSpeed { get; set; }
		public Nullable<double> ReverseCycleSpeed { get; set; }
		public Nullable<double> WalkSpeed { get; set; }
		public Nullable<double> ReverseWalkSpeed { get; set; }
		public Nullable<double> Car2 { get; set; }
		public Nullable<double> RevCar2 { get; set; }
		public Nullable<double> Car3 { get; set; }
		public Nullable<double> RevCar3 { get; set; }
		public Nullable<double> Car4 { get; set; }
		public Nullable<double> RevCar4 { get; set; }
		public Nullable<double> Car5 { get; set; }
		public Nullable<double> RevCar5 { get; set; }
		public Nullable<double> Car6 { get; set; }
		public Nullable<double> RevCar6 { get; set; }
		public DbGeometry Location { get; set; }
		/// <summary>
		/// Parsed again on every get through the ToSqlGeometry extension. Because it reads the
		/// database-computed LocationString, it shows the location as last loaded, not a change
		/// made to Location in memory since then.
		/// </summary>
		public SqlGeometry LocationGeometry { get { return this.LocationString.ToSqlGeometry(); } }
		/// <summary>
		/// The private setter leaves this value to Entity Framework when it reads a row;
		/// application code cannot assign it.
		/// </summary>
		public string LocationString { get; private set; }
		public string ShortRoadLinkId { get; set; }
		public byte? HasRestriction { get; set; }
        /// <summary>
        /// Being virtual lets Entity Framework put lazy-loading proxies on the navigation
        /// properties.
        /// </summary>
        public virtual RoadNetwork RoadNetwork { get; set; }
        public virtual ICollection<RoadNetworkFeatureRestriction> RoadNetworkFeatureRestrictions { get; set; }



    }
}
