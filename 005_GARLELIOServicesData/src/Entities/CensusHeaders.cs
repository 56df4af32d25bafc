/*
 * Parent row for an imported census set. It names and describes the set and owns its Census and
 * CensusFieldNames rows. The constructor starts every new header in RowStatus.Importing with empty
 * child lists, so children can be added before the first save.
 */
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
	public class CensusHeaders : IDataTableModel, IHeaderedEntity
	{
		public CensusHeaders()
		{
			Status = RowStatus.Importing;
			Censuses = new List<Census>();
			CensusFieldNames = new List<CensusFieldNames>();
		}

		public int CensusHeaderId { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public String Extent { get; set; }
		public DateTime CreatedOn { get; set; }
		public RowStatus Status { get; set; }
		public virtual ICollection<Census> Censuses { get; set; }
		public virtual ICollection<CensusFieldNames> CensusFieldNames { get; set; }
	}
}
