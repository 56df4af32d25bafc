/*
 * Represents one row of dbo.Census: a coded record under a CensusHeaders parent, carrying fifty
 * optional integer values and a geometry. The sibling CensusFieldNames entity has the same count
 * of string columns under the same header id. Location is the mapped spatial column.
 * LocationString is filled by the database, which CensusConfiguration marks as computed, and
 * LocationGeometry converts that text each time it is read.
 */
using System;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;
using Microsoft.SqlServer.Types;
using Extensions = Core.Common.Extensions.Extensions;

namespace GARLELIO.Services.Data.Entities
{
	public class Census : IDataTableModel
	{
		/// <summary>
		/// Sole primary key, so a Code value may repeat across headers or within one.
		/// </summary>
		public int CensusId { get; set; }
		public String Code { get; set; }
		/// <summary>
		/// Required foreign key to CensusHeaders, configured in CensusHeadersConfiguration and
		/// indexed in CensusConfiguration.
		/// </summary>
		public int CensusHeaderId { get; set; }
		public int? Field1 { get; set; }
		public int? Field2 { get; set; }
		public int? Field3 { get; set; }
		public int? Field4 { get; set; }
		public int? Field5 { get; set; }
		public int? Field6 { get; set; }
		public int? Field7 { get; set; }
		public int? Field8 { get; set; }
		public int? Field9 { get; set; }
		public int? Field10 { get; set; }
		public int? Field11 { get; set; }
		public int? Field12 { get; set; }
		public int? Field13 { get; set; }
		public int? Field14 { get; set; }
		public int? Field15 { get; set; }
		public int? Field16 { get; set; }
		public int? Field17 { get; set; }
		public int? Field18 { get; set; }
		public int? Field19 { get; set; }
		public int? Field20 { get; set; }
		public int? Field21 { get; set; }
		public int? Field22 { get; set; }
		public int? Field23 { get; set; }
		public int? Field24 { get; set; }
		public int? Field25 { get; set; }
		public int? Field26 { get; set; }
		public int? Field27 { get; set; }
		public int? Field28 { get; set; }
		public int? Field29 { get; set; }
		public int? Field30 { get; set; }
		public int? Field31 { get; set; }
		public int? Field32 { get; set; }
		public int? Field33 { get; set; }
		public int? Field34 { get; set; }
		public int? Field35 { get; set; }
		public int? Field36 { get; set; }
		public int? Field37 { get; set; }
		public int? Field38 { get; set; }
		public int? Field39 { get; set; }
		public int? Field40 { get; set; }
		public int? Field41 { get; set; }
		public int? Field42 { get; set; }
		public int? Field43 { get; set; }
		public int? Field44 { get; set; }
		public int? Field45 { get; set; }
		public int? Field46 { get; set; }
		public int? Field47 { get; set; }
		public int? Field48 { get; set; }
		public int? Field49 { get; set; }
		public int? Field50 { get; set; }
		public DbGeometry Location { get; set; }

		/// <summary>
		/// Not stored. It is rebuilt from LocationString on every read, so an edit to Location
		/// shows here only after the row is saved and the computed text is read back.
		/// </summary>
		public SqlGeometry LocationGeometry
		{
			get { return Extensions.ToSqlGeometry(LocationString); }
		}

		/// <summary>
		/// Computed by the database. The private setter lets Entity Framework populate it while
		/// callers cannot assign it.
		/// </summary>
		public string LocationString { get; private set; }

		public virtual CensusHeaders CensusHeaders { get; set; }
	}
}
