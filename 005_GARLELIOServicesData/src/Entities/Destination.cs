/*
 * Entity for one row of dbo.Destination: a named point under a DestinationHeader. It has three
 * each of spare date, number and text columns, a Suspend flag and a location. XCoord, YCoord and
 * LocationString are computed by the database, and LocationGeometry is rebuilt from LocationString
 * each time it is read.
 */
using System;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;
using Microsoft.SqlServer.Types;
using Extensions = Core.Common.Extensions.Extensions;

namespace GARLELIO.Services.Data.Entities
{
	public class Destination : IDataTableModel
	{

		/// <summary>
		/// First part of the composite key, so a DestinationId is unique only within its header.
		/// </summary>
		public int DestinationHeaderId { get; set; }
		public int DestinationId { get; set; }
		
		public DateTime? Date1 { get; set; }
		public DateTime? Date2 { get; set; }
		public DateTime? Date3 { get; set; }
		
		public string Description { get; set; }
		public double? Float1 { get; set; }
		public double? Float2 { get; set; }
		public double? Float3 { get; set; }
		public string Name { get; set; }
		public string Str1 { get; set; }
		public string Str2 { get; set; }
		public string Str3 { get; set; }
		public bool Suspend { get; set; }
		public string MatchId { get; set; }
		public DbGeometry Location { get; set; }

		public SqlGeometry LocationGeometry
		{
			get { return Extensions.ToSqlGeometry(LocationString); }
		}

		public double? XCoord { get; set; }
		public double? YCoord { get; set; }
		public double? HansenWeight { get; set; }

		public string LocationString { get; private set; }

		public virtual DestinationHeader DestinationHeader { get; set; }
	}
}
