/*
 * Wraps a table of demographic rows with everything needed to import them against a map layer: the
 * fields to import, the feature layer, the two columns that link shapes to rows, the census header
 * and the projections. The constructor stores these values and then rewrites the table in place.
 * After that, every column except the join column holds numbers. The caller's DataTable is
 * changed, not a copy.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using ThinkGeo.Core;

namespace Core.Contract.Params
{
	public class ImportDemographicParams : BaseArgs
	{
		public DataTable SourceFileRows;

		public List<Core.Contract.Spitfire.DataTransferObjects.DemographicField> DemographicFields;
		public FeatureLayer FeatureLayer;
		public FeatureSourceColumn SelectedShapeFileColumn;
		public FeatureSourceColumn SelectedDemographicFileColumn;
		public CensusHeaderContract CensusHeaderContract;
		public bool MakeActive;

		public ImportDemographicParams(
			DataTable sourceFileRows,
			IEnumerable<Core.Contract.Spitfire.DataTransferObjects.DemographicField> demographicFields,
			FeatureLayer spatialLayer,
			FeatureSourceColumn selectedShapeFileColumn,
			FeatureSourceColumn selectedDemographicFileColumn,
			CensusHeaderContract censusHeaderContract,
			bool makeActive,
			int internalProjection,
			int externalProjection)
		{
			SourceFileRows = sourceFileRows;
			// ToList enumerates the sequence once and keeps the result as a new list, so later
			// changes to the caller's sequence are not seen. A null sequence throws here.
			DemographicFields = demographicFields.ToList();
			FeatureLayer = spatialLayer;
			SelectedShapeFileColumn = selectedShapeFileColumn;
			SelectedDemographicFileColumn = selectedDemographicFileColumn;
			CensusHeaderContract = censusHeaderContract;
			MakeActive = makeActive;

			InternalProjection = internalProjection;
			ExternalProjection = externalProjection;

			// This must stay last, because CheckValues reads SourceFileRows and
			// SelectedDemographicFileColumn, and both must already be assigned.
			CheckValues(sourceFileRows);
		}

		/// <summary>
		/// Walks every column whose name differs from the demographic join column and replaces each
		/// cell with its value parsed as a double.
		/// </summary>
		private void CheckValues(DataTable sourceFileRows)
		{
			for (int colum = 0; colum < SourceFileRows.Columns.Count; colum++)
			{
				if (sourceFileRows.Columns[colum].ColumnName != SelectedDemographicFileColumn.ColumnName)
				{
					for (int row = 0; row < SourceFileRows.Rows.Count; row++)
					{
						double value;
						// Parsing uses the current culture. When it fails, TryParse leaves value
						// at 0, so a blank or text cell such as "n/a" is stored as 0 rather than
						// rejected.
						double.TryParse(sourceFileRows.Rows[row][colum].ToString(), out value);
						sourceFileRows.Rows[row][colum] = value;
					}
				}
			}
		}
	}
}
