/*
 * Entity for dbo.CensusFieldNames: a row of fifty string columns, FieldName1 to FieldName50, tied
 * to a CensusHeaders parent through CensusHeaderId. The count matches the fifty FieldN integer
 * columns on Census, which hang off CensusHeaders by the same key. Nothing in these classes links
 * a given FieldNameN to a given FieldN.
 */
using System;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class CensusFieldNames : IDataTableModel
	{
		/// <summary>
		/// Sole primary key, set in CensusFieldNamesConfiguration. The header id is not part of it,
		/// so one header can own several such rows, as the HasMany in CensusHeadersConfiguration
		/// allows.
		/// </summary>
		public int CensusFieldNamesNameId { get; set; }
		/// <summary>
		/// Required foreign key to CensusHeaders, configured in CensusHeadersConfiguration. A row
		/// cannot be saved unless a matching header exists.
		/// </summary>
		public int CensusHeaderId { get; set; }
		public String FieldName1 { get; set; }
		public String FieldName2 { get; set; }
		public String FieldName3 { get; set; }
		public String FieldName4 { get; set; }
		public String FieldName5 { get; set; }
		public String FieldName6 { get; set; }
		public String FieldName7 { get; set; }
		public String FieldName8 { get; set; }
		public String FieldName9 { get; set; }
		public String FieldName10 { get; set; }
		public String FieldName11 { get; set; }
		public String FieldName12 { get; set; }
		public String FieldName13 { get; set; }
		public String FieldName14 { get; set; }
		public String FieldName15 { get; set; }
		public String FieldName16 { get; set; }
		public String FieldName17 { get; set; }
		public String FieldName18 { get; set; }
		public String FieldName19 { get; set; }
		public String FieldName20 { get; set; }
		public String FieldName21 { get; set; }
		public String FieldName22 { get; set; }
		public String FieldName23 { get; set; }
		public String FieldName24 { get; set; }
		public String FieldName25 { get; set; }
		public String FieldName26 { get; set; }
		public String FieldName27 { get; set; }
		public String FieldName28 { get; set; }
		public String FieldName29 { get; set; }
		public String FieldName30 { get; set; }
		public String FieldName31 { get; set; }
		public String FieldName32 { get; set; }
		public String FieldName33 { get; set; }
		public String FieldName34 { get; set; }
		public String FieldName35 { get; set; }
		public String FieldName36 { get; set; }
		public String FieldName37 { get; set; }
		public String FieldName38 { get; set; }
		public String FieldName39 { get; set; }
		public String FieldName40 { get; set; }
		public String FieldName41 { get; set; }
		public String FieldName42 { get; set; }
		public String FieldName43 { get; set; }
		public String FieldName44 { get; set; }
		public String FieldName45 { get; set; }
		public String FieldName46 { get; set; }
		public String FieldName47 { get; set; }
		public String FieldName48 { get; set; }
		public String FieldName49 { get; set; }
		public String FieldName50 { get; set; }
		/// <summary>
		/// Navigation to the parent header. It is virtual so Entity Framework can override it in a
		/// proxy for lazy loading when that is enabled.
		/// </summary>
		public virtual CensusHeaders CensusHeaders { get; set; }
	}
}
