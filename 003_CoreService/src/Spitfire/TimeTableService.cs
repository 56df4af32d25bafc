/*
 * Loads, saves and exports the timetable of a route, and applies imported speed values to road
 * network features. TimeTableService reads a route's trip headers and lines up their stored trip
 * times against the route's ordered stops. It replaces the trip times of a set of trips by
 * deleting them and bulk-inserting fresh rows, and writes a spreadsheet with one column per trip.
 * TrafficMasterCrudService reads imported rows, rejects the import if any road link id repeats,
 * and runs batched UPDATE statements built from each row's speed columns. Every operation opens
 * its own context for the active project through DbContextFactory.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Text;
using AutoMapper;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.DependencyInjection;
using Core.Contract.Helpers;
using Core.Contract.Interfaces.Mvvm;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Hardware.Info;
using Enterwell.Clients.Wpf.Notifications;
using MoreLinq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Serilog;
using Serilog.Context;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using Core.Contract.ImportingSources;
using System.Collections.Generic;
using System.IO;
using Core.Contract.Interfaces.Spitfire.Exceptions;


namespace Core.Service.Spitfire
{
	/// <summary>
	/// Works on trips (headers) and their per-stop times, and hands header saving to the injected
	/// ITripHeaderService.
	/// </summary>
	public class TimeTableService : BaseService ,ITimeTableService
	{
		private readonly ITripTimeService _tripTimeService;

		private readonly ITripHeaderService _tripHeaderService;
		public TimeTableService(ITripTimeService tripTimeService, ITripHeaderService tripHeaderService)
		{
			_tripTimeService = tripTimeService;

			_tripHeaderService = tripHeaderService;
		}

		/// <summary>
		/// Runs one DELETE per trip header, matching on both TripHeaderId and PTNetworkId, all
		/// through a single context.
		/// </summary>
		public void DeleteTripTimes(IEnumerable<TripHeaderModel> tripHeaderModels)
		{
			using (var context = DbContextFactory.CreateContextBasedonActiveProject())
			{
				foreach (var tripHeaderModel in tripHeaderModels)
				{
					context.PerformExecuteSqlCommand($"Delete From [TripTime] where TripHeaderId = {tripHeaderModel.TripHeaderId} And PTNetworkId = {tripHeaderModel.PTNetworkId}");
				}
			}
		}

		/// <summary>
		/// Loads every trip of the route with its TripTimes included, then builds one model per
		/// trip whose TripTimes hold exactly one entry per route stop.
		/// </summary>
		public List<TripHeaderModel> GetTripHeaderModels(RouteHeaderContract routeHeaderContract, IList<RouteStopContract> routeStops)
		{
			var tripHeaderModels = new List<TripHeaderModel>();

			using (var context = DbContextFactory.CreateContextBasedonActiveProject())
			{
				var query = from x in context.TripHeaders.Include(x => x.TripTimes)
							where x.PTNetworkId == routeHeaderContract.PTNetworkId && x.RouteHeaderId == routeHeaderContract.RouteHeaderId
							select x;
				// AsNoTracking reads the entities without tracking them, so nothing here is
				// written back when the context is disposed.
				var tripHeaders = query.AsNoTracking().ToList();

				for (int i = 0; i < tripHeaders.Count; i++)
				{
					var tripHeaderEntity = tripHeaders[i];
					// ColumnIndex is the trip's position in the query result, and VehicleType
					// comes from the route's service rather than the trip. Each day flag is true
					// only when the stored string is exactly "1".
					var tripHeaderModel = new TripHeaderModel
					{
						TripHeaderId = tripHeaderEntity.TripHeaderId,
						PTNetworkId = tripHeaderEntity.PTNetworkId,
						RouteHeaderId = tripHeaderEntity.RouteHeaderId,
						ColumnIndex = i,
						Code = tripHeaderEntity.Code,
						UniqueCode = tripHeaderEntity.UniqueCode,
						VehicleType = (Basemap.IO.Contract.CIF.Lite.VehicleType)routeHeaderContract.ServiceVehicleType,
						Saturday = tripHeaderEntity.Saturday == "1",
						Sunday = tripHeaderEntity.Sunday == "1",
						Monday = tripHeaderEntity.Monday == "1",
						Tuesday = tripHeaderEntity.Tuesday == "1",
						Wednesday = tripHeaderEntity.Wednesday == "1",
						Thursday = tripHeaderEntity.Thursday == "1",
						Friday = tripHeaderEntity.Friday == "1",
						StartDate = tripHeaderEntity.StartDate,
						EndDate = tripHeaderEntity.EndDate
					};

					// The returned list has the same length and order as routeStops, which is what
					// ExportToExcel relies on when it writes rows from row 9 down.
					tripHeaderModel.TripTimes = GetTripTimesAndFillingEmptyTime(tripHeaderModel, tripHeaderEntity.TripTimes, routeStops);
					
					//Calculate Total Trip Distance for each trip
					tripHeaderModel.CalculateTotalTripDistance();

					tripHeaderModels.Add(tripHeaderModel);
				}
			}

			return tripHeaderModels;
		}

		/// <summary>
		/// Builds one time entry per route stop, in stop order. A stop with no stored time keeps
		/// TripTimeId 0 and no times set. When a stop appears more than once on the route, its
		/// stored times are used in the order they were loaded.
		/// </summary>
		private List<TripTimeModel> GetTripTimesAndFillingEmptyTime(TripHeaderModel tripHeaderModel, IEnumerable<TripTime> tripTimes, IList<RouteStopContract> routeStops)
		{
			// Groups stored times by stop, keeping load order inside each group, so repeated
			// visits to a stop can take successive entries.
			var grouped = tripTimes.GroupBy(x => x.StopId).ToDictionary(x => x.Key, x => x.ToList());
			var res = new List<TripTimeModel>(routeStops.Count);
			// Counts how many stored times have already been used for each stop on this trip.
			Dictionary<int, int> usedTripTimeForRelatedStop = new Dictionary<int, int>();
			foreach (var stop in routeStops)
			{
				var lClassTripTime = new TripTimeModel()
				{
					TripTimeId = 0,
					PTNetworkId = tripHeaderModel.PTNetworkId,
					StopId = stop.StopId,
					TripHeaderId = tripHeaderModel.TripHeaderId,
					TripHeaderModel = tripHeaderModel,
					RouteStop = stop
				};

				if (grouped.TryGetValue(stop.StopId, out var list))
				{
					TripTime toUse;

					if (usedTripTimeForRelatedStop.ContainsKey(stop.StopId))
					{
						// Example: stop 7 is visited three times and has two stored times, a and
						// b. The first visit takes a and the second takes b. On the third visit
						// the counter is 2, which is not less than the list count, so it falls
						// back to a.
						if (list.Count > usedTripTimeForRelatedStop[stop.StopId])
							toUse = list[usedTripTimeForRelatedStop[stop.StopId]];
						else
							toUse = list[0];
					}
					else
					{
						toUse = list[0];
						usedTripTimeForRelatedStop.Add(stop.StopId, 0);
					}

					usedTripTimeForRelatedStop[stop.StopId]++;

					lClassTripTime.TripTimeId = toUse.TripTimeId;
					// Stored times are integers and become TimeSpan values through the trip time
					// service.
					lClassTripTime.ArrivalTime = _tripTimeService.GetTimeSpanFromInt(toUse.ArrivalTime);
					lClassTripTime.DepartureTime = _tripTimeService.GetTimeSpanFromInt(toUse.DepartureTime);
				}

				res.Add(lClassTripTime);
			}
			return res;
		}
		/// <summary>
		/// Removes the times at one stop for every trip in the given network.
		/// </summary>
		public void DeleteStopTripTimes(int stopId, int ptNetworkId)
		{
			using (var context = DbContextFactory.CreateContextBasedonActiveProject())
			{
				context.Database.ExecuteSqlCommand($"Delete From [TripTime] where stopId = {stopId} And PTNetworkId = {ptNetworkId}");
			}
		}
		/// <summary>
		/// Order matters here: headers are saved first, then all old times of these trips are
		/// deleted, then new rows are bulk-inserted with ids continuing from the current maximum.
		/// </summary>
		public void UpdateTripHeadersAndTripTimes(List<TripHeaderModel> tripHeaderModels)
		{
			_tripHeaderService.AddOrUpdateTripHeaders(tripHeaderModels);

			DeleteTripTimes(tripHeaderModels);

			List<TripTime> tripTimes;
			var tripTimeId = 0;

			try
			{
				using (var context = DbContextFactory.CreateContextBasedonActiveProject())
				{
					// Max on an empty table throws, so the catch starts ids at 1.
					tripTimeId = context.TripTimes.Max(x => x.TripTimeId);
				}
			}
			catch (Exception)
			{
				tripTimeId = 0;
			}

			// An empty list returns here, after the header call and the (empty) delete, without
			// copying anything or clearing notifications.
			if (tripHeaderModels.Count == 0)
			{
				return;
			}

			// Only entries with a departure time are saved. Placeholders for stops without a time,
			// and entries with only an arrival, are dropped.
			var tripTimeModels = tripHeaderModels.SelectMany(t => t.TripTimes).Where(t => t.DepartureTime != null).ToList();

			//Convert ob to common model

			tripTimeModels.ForEach(tt =>
			{
				// Takes both ids from the owning header so each saved row points to the header as
				// it stands after the header save above.
				tt.TripHeaderId = tt.TripHeaderModel.TripHeaderId;
				tt.PTNetworkId = tt.TripHeaderModel.PTNetworkId;
			});

			tripTimes = Mapper.Map<List<TripTime>>(tripTimeModels);

			using (var table = BulkCopyService.CreateTable("dbo.TripTime"))
			{
				if (tripTimes.Any())
				{
					tripTimes.ForEach(t =>
					{
						// Example: if the highest existing id is 120, the new rows get 121, 122
						// and so on, in list order before sorting.
						t.TripTimeId = ++tripTimeId;
						
						table.Rows.Add(new TripTime
						{
							PTNetworkId = t.PTNetworkId,
							TripTimeId = t.TripTimeId,
							StopId = t.StopId,
							TripHeaderId = t.TripHeaderId,
							DepartureTime = t.DepartureTime,
							ArrivalTime = t.ArrivalTime
						}.AsDataRow(table));
					});

					var dataView = table.DefaultView;
					// Rows are sorted so each trip's times are inserted together, ordered by
					// departure.
					dataView.Sort = "TripHeaderId, DepartureTime ASC";

					var dt = dataView.ToTable();

					BulkCopyService.NumberOfRecords = dt.Rows.Count;

					var newDataTable = BulkCopyService.CreateTable("dbo.TripTime");

					// Copies the sorted rows in chunks. Example: with a chunk size of 1000 and
					// 2500 rows, two full chunks are copied in the loop and the remaining 500 are
					// copied after it, passing their count.
					var chunkSize = SettingsService.GetBulkCopyChunkSize();

					foreach (DataRow row in dt.Rows)
					{
						newDataTable.Rows.Add(row.ItemArray);

						if (newDataTable.Rows.Count == chunkSize)
						{
							BulkCopyService.CopyData(newDataTable, false);

							newDataTable.Rows.Clear();
						}
					}

					if (newDataTable.Rows.Count > 0)
					{
						BulkCopyService.CopyData(newDataTable, false, newDataTable.Rows.Count);
					}
				}
			}	

			// Clears the progress notifications raised by the bulk copy service.
			BulkCopyService.ClearNotifications();
		}
		
		/// <summary>
		/// Builds an .xls sheet. Rows 0 to 4 hold route details, rows 5 to 8 hold per-trip
		/// distance, dates and days, and from row 9 each stop gets a Dep row, preceded by an Arr
		/// row when arrival times are shown. Trip columns start at column 2.
		/// </summary>
		public void ExportToExcel(RouteHeaderWithServiceContract routeHeaderContract, IList<TripHeaderModel> tripHeaderModels, IList<RouteStopContract> stops, bool showArrivalTimes, double totalVehicleDistance)
		{
			var workbook = new HSSFWorkbook();
			var sheet = (HSSFSheet)workbook.CreateSheet("Timetable Report");

			// Report details
			sheet.CreateRow(0).CreateCell(0).SetCellValue("Service: " + routeHeaderContract.ServiceNumber);
			sheet.CreateRow(1).CreateCell(0).SetCellValue("Route: " + routeHeaderContract.Code.Trim());

			using (var context = DbContextFactory.CreateContextBasedonActiveProject())
			{
				// First throws if no service matches the route's ServiceId and PTNetworkId.
				var operatorId =
					context.Services.First(x => x.ServiceId == routeHeaderContract.ServiceId && x.PTNetworkId == routeHeaderContract.PTNetworkId).OperatorId;

				sheet.CreateRow(2).CreateCell(0).SetCellValue("Operator: " + operatorId);
			}
			
			sheet.CreateRow(3).CreateCell(0).SetCellValue(
				$"Travel Model: {(Basemap.IO.Contract.CIF.Lite.VehicleType)routeHeaderContract.ServiceVehicleType}");

			sheet.CreateRow(4).CreateCell(0).SetCellValue(
				$"Total Vehicle Distance: {totalVehicleDistance} (Km)");
			
			// Total Trip Distance
			var rowIndex = 5;
			var row = sheet.CreateRow(rowIndex);
			row.CreateCell(0).SetCellValue("Total Trip Distance");
			var columnIndex = 2;

			foreach (var tripHeaderModel in tripHeaderModels)
			{
				var cell = row.CreateCell(columnIndex);
				cell.SetCellValue(tripHeaderModel.TotalTripDistance + " (Km)");
				columnIndex++;
			}

			// Trip dates details
			rowIndex = 6;
			row = sheet.CreateRow(rowIndex);
			row.CreateCell(0).SetCellValue("Start Date");
			columnIndex = 2;

			foreach (var tripHeaderModel in tripHeaderModels)
			{
				var cell = row.CreateCell(columnIndex);
				cell.SetCellValue(tripHeaderModel.StartDate?.ToShortDateString() ?? "");
				columnIndex++;
			}
			
			rowIndex = 7;
			row = sheet.CreateRow(rowIndex);
			row.CreateCell(0).SetCellValue("End Date");
			columnIndex = 2;

			foreach (var tripHeaderModel in tripHeaderModels)
			{
				var cell = row.CreateCell(columnIndex);
				cell.SetCellValue(tripHeaderModel.EndDate?.ToShortDateString() ?? "");
				columnIndex++;
			}

			// Trip DayOfOperation
			rowIndex = 8;
			row = sheet.CreateRow(rowIndex);
			row.CreateCell(0).SetCellValue("Days Of Operation");
			columnIndex = 2;

			foreach (var tripHeaderModel in tripHeaderModels)
			{
				row.CreateCell(columnIndex).SetCellValue(tripHeaderModel.DayOfOperationReadOnly);
				columnIndex++;
			}

			// Trip times for each stop
			rowIndex = 9;

			// All stop rows are created here first, so the trip loop below can fill them with
			// GetRow.
			foreach (var stop in stops)
			{
				if (showArrivalTimes)
				{
					row = sheet.CreateRow(rowIndex++);

					row.CreateCell(0).SetCellValue(stop.StopName);
					row.CreateCell(1).SetCellValue("Arr");
				}

				row = sheet.CreateRow(rowIndex++);

				row.CreateCell(0).SetCellValue(stop.StopName);
				row.CreateCell(1).SetCellValue("Dep");
			}

			columnIndex = 2;

			foreach (var tripHeaderModel in tripHeaderModels)
			{
				// Each trip restarts at row 9 and takes one or two rows per time entry. Its
				// TripTimes must therefore be in stop order and no longer than the stop list.
				rowIndex = 9;

				foreach (var tripTime in tripHeaderModel.TripTimes)
				{
					if (showArrivalTimes)
					{
						row = sheet.GetRow(rowIndex++);
						row.CreateCell(columnIndex).SetCellValue(tripTime?.ArrivalTime?.ToString(@"hh\:mm"));
					}
					row = sheet.GetRow(rowIndex++);
					row.CreateCell(columnIndex).SetCellValue(tripTime?.DepartureTime?.ToString(@"hh\:mm"));
				}
				columnIndex++;
			}

			// Save
			var fileDialog = DependencyInjectionService.ResolveWithLifetimeScope<IDialogService>();

			fileDialog.Service.Filter = "Excel|*.xls";

			// Nothing is written if the dialog returns no location or its result is false.
			string location = fileDialog.Service.Save($"Timetable_{routeHeaderContract.ServiceNumber.Trim()}", "Pick a location for repoort", true);

			if (string.IsNullOrEmpty(location))
			{
				return;
			}

			if (fileDialog.Service.DialogResult)
			{
				using (var fileData = new FileStream(location, FileMode.Create))
				{
					workbook.Write(fileData);
					fileData.Close();
				}
			}
		}
	}

	/// <summary>
	/// Applies speed values from an imported table to RoadNetworkFeature rows, matching each row's
	/// road link id.
	/// </summary>
	public class TrafficMasterCrudService : BaseService
	{
		/// <summary>
		/// create update query
		/// </summary>
		private static StringBuilder CreateQuery(TrafficMasterImportingSource trafficMasterImportingSource, DataRow dataRow)
		{
			// Appends a SET clause for each mapped column that exists and has a value, giving one
			// UPDATE statement without its WHERE. If no column qualifies, the builder stays empty.
			var bld = new StringBuilder();
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCarSpeed, "CarSpeed");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedReverseCarSpeed, "ReverseCarSpeed");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCar2, "Car2");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedRevCar2, "RevCar2");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCar3, "Car3");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedRevCar3, "RevCar3");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCar4, "Car4");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedRevCar4, "RevCar4");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCar5, "Car5");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedRevCar5, "RevCar5");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCar6, "Car6");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedRevCar6, "RevCar6");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedCycleSpeed, "CycleSpeed");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedReverseCycleSpeed, "ReverseCycleSpeed");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedWalkSpeed, "WalkSpeed");
			MakeUpdateQuery(dataRow, bld, trafficMasterImportingSource.SelectedReverseWalkSpeed, "ReverseWalkSpeed");

			return bld;
		}

		/// <summary>
		/// Find duplicates TOID
		/// </summary>
		private static IEnumerable<DataRow> FindDuplicates(TrafficMasterImportingSource trafficMasterImportingSource, DataTable fullDatatable)
		{
			// Groups rows by the road link id column and returns every row in a group of two or
			// more. For example, two rows sharing one id both come back.
			var dups = fullDatatable.AsEnumerable()
				.ToLookup(x => x.Field<string>(trafficMasterImportingSource.SelectedRoadLinkId))
				.Where(x => x.Count() > 1).SelectMany(x => x).ToList();

			return dups;
		}
	
		/// <summary>
		/// TrafficMasterService : to update RoadNetworkFeature based on TrafficMasterFile
		/// </summary>
		public void TrafficMaster(TrafficMasterImportingSource trafficMasterImportingSource, int roadNetworkId)
		{
			// int.MaxValue asks the importer for all rows.
			var datatable = trafficMasterImportingSource.Importer.GetRows(trafficMasterImportingSource.DataHolderName, int.MaxValue);
			var dups = FindDuplicates(trafficMasterImportingSource, datatable).ToList();
			
			if (dups.Any())
			{
				// Stops the import before any update runs, and carries every duplicate row.
				throw new DuplicateDataException<DataTable>(dups.CopyToDataTable());
			}
			
			// This list is only used as the total in the progress message.
			var lstOfToplogyIds = datatable.AsEnumerable().Select(x => x[trafficMasterImportingSource.SelectedRoadLinkId].ToString()).ToList();

			var i = 0;

			var chunkid = Guid.NewGuid();

			using (var context = DbContextFactory.CreateContextBasedonActiveProject())
			{
				var bld = new StringBuilder();
				foreach (DataRow row in datatable.Rows)
				{
					var stringBuilder = CreateQuery(trafficMasterImportingSource, row);

					if (string.IsNullOrEmpty(stringBuilder.ToString()))
					{
						continue;
					}

					var roadLinkId = Normialize(row[trafficMasterImportingSource.SelectedRoadLinkId].ToString());

					if (string.IsNullOrEmpty(roadLinkId))
					{
						continue;
					}

					// The match is a prefix LIKE on the normalized id, with single quotes doubled.
					stringBuilder.Append($" WHERE RoadNetworkId={roadNetworkId} and RoadLinkId LIKE '{roadLinkId.Replace("'", "''")}%'");

					bld.AppendLine(stringBuilder.ToString());

					// The test runs before i is incremented, so the first statement runs on its
					// own and later ones run every chunk-size statements. Example: with a chunk
					// size of 1000, batches run after statements 1, 1001 and 2001. Rows skipped
					// above do not advance i, but the percentage still divides by the total row
					// count.
					if (i++ % SettingsService.GetBulkCopyChunkSize() == 0)
					{
						context.Database.ExecuteSqlCommand(bld.ToString());

						bld.Clear();
						AppMessager.SendMessage(chunkid,
							string.Format(Core.Contract.Properties.Settings.Default.SaveOnDBRecords, i * 100 / lstOfToplogyIds.Count, i, lstOfToplogyIds.Count, "Road Network"));
					}
				}

				// Runs whatever statements are left after the last full batch.
				if (!string.IsNullOrEmpty(bld.ToString()))
				{
					context.Database.ExecuteSqlCommand(bld.ToString());
				}
			}
			// An empty message for the same chunk id ends the progress display.
			AppMessager.SendMessage(chunkid, string.Empty);
		}

		/// <summary>
		/// Checks that the column exists and holds a value
		/// </summary>
		private static bool IsValid(string columnName, DataRow dataRow)
		{
			// True only when a column name is given, the table has that column, and the row's
			// value there is not empty.
			var firstValid = !string.IsNullOrEmpty(columnName);
			var secondValid = !(columnName == null || !dataRow.Table.Columns.Contains(columnName) || string.IsNullOrEmpty(dataRow[columnName].ToString()));

			return firstValid && secondValid;
		}

		/// <summary>
		/// Constructs update statement
		/// </summary>
		private static void MakeUpdateQuery(DataRow dataRow, StringBuilder bld, string columnName, string dbFieldname)
		{
			if (!IsValid(columnName, dataRow))
			{
				return;
			}

			if (string.IsNullOrEmpty(dataRow[columnName].ToString()))
			{
				return;
			}

			// The first clause starts the UPDATE, and each later one is joined with a comma.
			bld.Append(string.IsNullOrEmpty(bld.ToString()) ? "UPDATE [RoadNetworkFeature] SET " : ",");


			// double.Parse throws on a non-numeric cell, which aborts the whole import. Each value
			// goes through SpeedUnitHelper.ConvertMphToKphSafe before it is written.
			var formatedNumber = SpeedUnitHelper.ConvertMphToKphSafe(double.Parse(dataRow[columnName].ToString()));

			bld.Append($" [{dbFieldname}] = {formatedNumber}");
		}
		
		/// <summary>
		/// Turns a road link id into the "osgb"-prefixed form used in the LIKE match. Numbers are
		/// written in full without trailing zeros. For example, "1.50" gives "osgb1.5", "120" gives
		/// "osgb120", and "1E3" (which fails the decimal parse) gives "osgb1000" through double. A
		/// non-numeric value gets the prefix unless it already starts with "osgb" in any letter
		/// case.
		/// </summary>
		private string Normialize(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			
			if (decimal.TryParse(value, out decimal exact))
			{
				return "osgb" + exact.ToString("F99").TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
			}

			if (double.TryParse(value, out double number))
			{
				return "osgb" + number.ToString("F99").TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
			}

			if (!value.ToLower().StartsWith("osgb"))
			{
				return "osgb" + value;
			}
			
			return value;
		}
	}
}
