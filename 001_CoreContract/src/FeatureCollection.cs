/*
 * Holds map features together with their column schema and turns them into ADO.NET DataTables.
 * Features come in through the constructors or AddFeatures, which skips ids already held. Columns
 * must be set before either conversion, because both build their table schema from it. ToDataTable
 * lays out each row from a feature's column values, its id and optionally the feature object, then
 * MakeValid coerces the numeric and boolean cells. ToSqlDataTable instead appends each feature's
 * well-known text as a geometry column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Contract.Helpers;
using PointMap;
using ThinkGeo.Core;

namespace Core.Contract
{
	public class FeatureCollection : List<Feature>
	{
		#region Ctors

		public FeatureCollection()
		{
		}

		/// <summary>
		/// Opens the layer and reads its column list and every feature with all columns.
		/// AddFeatures then drops any feature whose id is already in the collection.
		/// </summary>
		public FeatureCollection(FeatureLayer featureLayer)
		{
			featureLayer.Open();

			Columns = featureLayer.QueryTools.GetColumns();

			AddFeatures(featureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns));
		}

		/// <summary>
		/// A null feature sequence gives an empty collection. The columns are stored as given and
		/// are not checked against the features.
		/// </summary>
		public FeatureCollection(IEnumerable<Feature> features, IList<FeatureSourceColumn> columns) : base(features ?? Enumerable.Empty<Feature>())
		{
			Columns = columns;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Judged only from the first feature's well-known type, so a mixed collection reports the
		/// first feature's kind. An empty collection gives None.
		/// </summary>
		public Core.Common.Enumerations.VectorType VectorType
		{
			get
			{
				return !this.Any() ? Core.Common.Enumerations.VectorType.None
						: this.First().GetWellKnownType().ToVectorType();
			}
		}

		public IList<FeatureSourceColumn> Columns { get; set; }

		#endregion

		#region Public Method

		/// <summary>
		/// The id set is built once, before adding. An incoming feature is skipped only when its id
		/// is already in the collection, so two new features that share an id are both added.
		/// </summary>
		public void AddFeatures(IEnumerable<Feature> features)
		{

			var existinfIds = new HashSet<string>(this.Select(f => f.Id));
			AddRange(features.Where(ff => !existinfIds.Contains(ff.Id)));
		}

		/// <summary>
		/// Returns null, not an empty table, when there are no features.
		/// </summary>
		public DataTable ToDataTable(bool includeOriginalFeature = false)
		{
			var resultDatatable = new DataTable();
			if (!this.Any())
			{
				return null;
			}
			
			CreateColumns(includeOriginalFeature, resultDatatable);

			var indexColumnName = Contract.Properties.Settings.Default.IndexColumnName;
			var idIndex = resultDatatable.Columns.IndexOf(indexColumnName);
			var numerColumnIndexes = GetNumericColumns(resultDatatable.Columns);

			// Row cells follow the column order made by CreateColumns: the feature's column
			// values, then its id when Columns has no index column, then the feature itself when
			// requested.
			var objectListARowValue = new List<object>();
			foreach (var feature in this)
			{
				objectListARowValue.Clear();
				objectListARowValue.AddRange(feature.ColumnValues.Select(column => column.Value));

                if (Columns.All(e => e.ColumnName != indexColumnName))
                {
					objectListARowValue.Add(feature.Id);
                }
				if (includeOriginalFeature)
				{
					objectListARowValue.Add(feature);
				}

				// The index column's cell always receives the feature id, whether that column came
				// from Columns or was appended.
				objectListARowValue[idIndex] = feature.Id;

				// A numeric cell whose text has no digit becomes 0. For example, "" or "N/A" turns
				// into 0, while "12a" is kept for MakeValid.
				foreach (var index in from index in numerColumnIndexes
									  let value = objectListARowValue[index].ToString()
									  where !Regex.IsMatch(value, @"\d")
									  select index)
				{
					objectListARowValue[index] = 0;
				}

				var arr = objectListARowValue.ToArray();
				resultDatatable.Rows.Add(MakeValid(arr, resultDatatable.Columns));
			}
			return resultDatatable;
		}

		/// <summary>
		/// Walks the columns and the row array in step by position and coerces cells in place. The
		/// same array is returned.
		/// </summary>
		private static object[] MakeValid(object[] toArray, DataColumnCollection columns)
		{
			var index = 0;
			foreach (DataColumn column in columns)
			{
				var type = column.DataType;

				// Numeric cells that print as empty are set to 0. Double columns are parsed from
				// the value's text with the invariant culture, so "3.5" reads as 3.5 under any
				// machine culture.
				if (type.IsNumericType())
				{
					var v = toArray[index];
					if (string.IsNullOrEmpty(v.ToString()))
					{
						toArray[index] = 0;
					}
					if (type == typeof(double))
					{
						toArray[index] = double.Parse(v.ToString(), System.Globalization.CultureInfo.InvariantCulture);
					}
				}

				else if (Type.GetTypeCode(type) == TypeCode.Boolean)
				{
					// The text is lowercased first, so "TRUE", "T" and "1" all give true. Empty,
					// "0", "f" and "false" give false, and so does anything bool.Parse rejects.
					string value = toArray[index].ToString().ToLower();
					if (string.IsNullOrEmpty(value))
					{
						toArray[index] = false;
					}
					else if (value == "1" || value == "t" || value == "true")
					{
						toArray[index] = true;
					}
					else if (value == "0" || value == "f" || value == "false")
					{
						toArray[index] = false;
					}
					else
					{
						try
						{
							toArray[index] = bool.Parse(value);
						}
						catch (Exception)
						{
							toArray[index] = false;
						}
					}

				}
				index++;
			}
			return toArray;
		}

		/// <summary>
		/// Returns null when there are no features. A column whose name, lowercased, equals the
		/// index column setting is renamed to the original-id column. An untyped, and therefore
		/// string, geometry column is added last and holds each feature's well-known text.
		/// </summary>
		public DataTable ToSqlDataTable()
		{
			var resultDatatable = new DataTable();
			if (!this.Any())
			{
				return null;
			}
			foreach (var column in this.Columns)
			{
				resultDatatable.Columns.Add(column.ColumnName.ToLower() == Contract.Properties.Settings.Default.IndexColumnName
						? Contract.Properties.Settings.Default.OriginalIdColumnName
						: column.ColumnName, column.TypeName.ToDbfColumnType().ToSystemType());
			}
			resultDatatable.Columns.Add(Contract.Properties.Settings.Default.GeometryColumnName);

		  
			var objectListARowValue = new List<object>();
			foreach (var feature in this)
			{
				objectListARowValue.Clear();
				objectListARowValue.AddRange(feature.ColumnValues.Select(column => column.Value)); 
				objectListARowValue.Add(feature.GetWellKnownText());
				resultDatatable.Rows.Add(objectListARowValue.ToArray());
				
			}
			return resultDatatable;
		}

		#region Helpers

		/// <summary>
		/// An empty collection returns true. Only a PolygonShape counts as an area here, just as
		/// only a PointShape counts as a point below.
		/// </summary>
		public bool AllAreAreaFeatures()
		{
			return this.ToList().All(f => f.GetShape() is PolygonShape);
		}

		public bool AllArePointFeatures()
		{
			return this.ToList().All(f => f.GetShape() is PointShape);
		}

		/// <summary>
		/// Returns the positions of columns whose type name the IsNumericType extension accepts.
		/// ToDataTable zeroes these cells when they hold no digit.
		/// </summary>
		private static List<int> GetNumericColumns(DataColumnCollection columns)
		{
			var cols = new List<int>();
			for (var i = 0; i < columns.Count; i++)
			{
				if (columns[i].DataType.ToString().IsNumericType())
				{
					cols.Add(i);
				}
			}
			return cols;
		}

		/// <summary>
		/// Adds one typed column per entry in Columns, in order. It then adds an int index column
		/// when none of them has that name, and finally a Feature-typed column if requested.
		/// ToDataTable depends on this order when it fills rows.
		/// </summary>
		private void CreateColumns(bool includeOriginalFeature, DataTable resultDatatable)
		{
			foreach (var column in Columns)
			{
				resultDatatable.Columns.Add(column.ColumnName, column.TypeName.ToDbfColumnType().ToSystemType());
			}
			// Add an id column if there is no id already
            if (Columns.All(e => e.ColumnName != Contract.Properties.Settings.Default.IndexColumnName))
            {
				resultDatatable.Columns.Add(Contract.Properties.Settings.Default.IndexColumnName, typeof(int));
			}
			if (includeOriginalFeature)
			{
				resultDatatable.Columns.Add("Feature", typeof(Feature));
			}
		}                             
		#endregion
		#endregion
	}
}
