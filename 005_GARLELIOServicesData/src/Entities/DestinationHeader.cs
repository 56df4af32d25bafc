/*
 * Parent row for a set of Destination rows, holding name, description, source and extent text. A
 * new header starts in RowStatus.Importing with an empty Destinations list. CreatedOn is not set
 * here.
 */
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
	public class DestinationHeader : IDataTableModel, IHeaderedEntity
	{
		public DestinationHeader()
		{
			Status = RowStatus.Importing;
			Destinations = new List<Destination>();
		}

		public int DestinationHeaderId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string Source { get; set; }
		public string Extent { get; set; }

		public DateTime CreatedOn { get; set; }

		public RowStatus Status { get; set; }
		
		public virtual ICollection<Destination> Destinations { get; set; }
	}
}
