/*
 * Converts road data from three sources (TAB/SHP files, basemap features and link objects) into
 * RoadNetworkFeatureContract records carrying ids, geometry, length, direction and speeds. For
 * files, LoadRoadNetworkFile opens a layer through LoadTabOrShp and reads every feature. The
 * private CastFeatures then keeps features whose code has a road type, reads mapped columns
 * through a per-feature FeatureColumnReader and gathers per-row parse logs. The BasemapFeature and
 * Link overloads number features and restrictions, then make a second pass that overwrites every
 * speed from the road type found by Code and recomputes Length from Location. The Link overload
 * expands each link through LinkToRoadNetworkFeatureContracts and shares a ref id counter, so
 * numbering continues across links and calls. GetColumns and GetExtent open a layer only to read
 * its schema or bounding box, closing it in finally.
 */
using AutoMapper;
using Basemap.IO.Contract.GMLRoad;
using Basemap.IO.Contract.ITN;
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Common.Enum;
using Core.Contract.Controls.Notification;
using Core.Contract.Extensions;
using Core.Contract.Properties;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using PointMap.Geometry;
using Spitfire.Contract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using ThinkGeo.Core;
using ShapeFileHelper = Core.Contract.Helpers.ShapeFileHelper;
using TabFileHelper = Core.Contract.Helpers.TabFileHelper;

namespace Core.Contract.Helpers
{
    public static class SpatialFileReaderHelper
    {
        /// <summary>
        /// Pairs one source feature's column values with the mapping from logical network columns
        /// to file column names, and records a message for each value that fails to parse.
        /// CastFeatures creates one instance per feature, so Logs holds only that feature's
        /// problems.
        /// </summary>
        private class FeatureColumnReader
        {
            /// <summary>
            /// Raw values of a single feature, keyed by the column name used in the source file.
            /// </summary>
            private readonly IDictionary<string, string> _columnValues;
            /// <summary>
            /// Maps each logical network column to a source column name; a column absent here is
            /// treated as not supplied.
            /// </summary>
            private readonly IDictionary<RoadNetworkColumns, string> _columnMapper;

            public List<string> Logs { get; } = new List<string>();

            public FeatureColumnReader(IDictionary<RoadNetworkColumns, string> columnMapper, IDictionary<string, string> columnValues)
            {
                _columnValues = columnValues;
                _columnMapper = columnMapper;
            }

            /// <summary>
            /// Returns a speed in three tiers. A mapped column with an empty value gives 0. A
            /// parsable number is passed through SpeedUnitHelper.ConvertMphToKphSafe and its Value
            /// is returned. Anything else falls back to the road type's default, and a log line is
            /// added only when a value was present but unparsable. For example, "abc" logs and
            /// returns the road type's speed for that column, while an unmapped column returns the
            /// default silently.
            /// </summary>
            public double GetSpeed(RoadNetworkColumns networkColumn, RoadTypeSpeed roadType)
            {
                if (CheckAndReadColumn(networkColumn, out var columnValue))
                {
                    //默认值0
                    if (string.IsNullOrEmpty(columnValue))
                        return 0;

                    // double.TryParse uses the current culture, so the decimal separator in the
                    // file has to match it.
                    if (double.TryParse(columnValue, out var speed))
                        return SpeedUnitHelper.ConvertMphToKphSafe(speed).Value;

                    Logs.Add($"Invalid Road Speed, Column: {networkColumn}, Value:{columnValue}");
                }
                return GetDefaultRoadSpeed(networkColumn, roadType);
            }

            /// <summary>
            /// Picks the road type's stored speed for the requested column; any column outside the
            /// sixteen speed columns listed gets CarSpeed.
            /// </summary>
            private double GetDefaultRoadSpeed(RoadNetworkColumns networkColumn, RoadTypeSpeed roadType)
            {
                var speed = networkColumn switch
                {
                    RoadNetworkColumns.CarSpeed => roadType.CarSpeed,
                    RoadNetworkColumns.ReverseCarSpeed => roadType.ReverseCarSpeed,
                    RoadNetworkColumns.Car2 => roadType.Car2,
                    RoadNetworkColumns.RevCar2 => roadType.RevCar2,
                    RoadNetworkColumns.Car3 => roadType.Car3,
                    RoadNetworkColumns.RevCar3 => roadType.RevCar3,
                    RoadNetworkColumns.Car4 => roadType.Car4,
                    RoadNetworkColumns.RevCar4 => roadType.RevCar4,
                    RoadNetworkColumns.Car5 => roadType.Car5,
                    RoadNetworkColumns.RevCar5 => roadType.RevCar5,
                    RoadNetworkColumns.Car6 => roadType.Car6,
                    RoadNetworkColumns.RevCar6 => roadType.RevCar6,
                    RoadNetworkColumns.WalkSpeed => roadType.WalkSpeed,
                    RoadNetworkColumns.ReverseWalkSpeed => roadType.ReverseWalkSpeed,
                    RoadNetworkColumns.CycleSpeed => roadType.CycleSpeed,
                    RoadNetworkColumns.ReverseCycleSpeed => roadType.ReverseCycleSpeed,
                    _ => roadType.CarSpeed,
                };

                return speed;
            }

            /// <summary>
            /// An unmapped or missing column yields an empty string rather than null, which
            /// CastFeatures relies on when it tests RoadLinkId with string.IsNullOrEmpty.
            /// </summary>
            public string GetStringValue(RoadNetworkColumns networkColumn)
                => CheckAndReadColumn(networkColumn, out var columnValue) ? columnValue : string.Empty;

            /// <summary>
            /// Returns the parsed integer, or 0 when the column is unmapped or its value is not an
            /// integer; only the unparsable case is logged. CastFeatures treats 0 as no direction
            /// when it chooses reverse speeds.
            /// </summary>
            public int GetDirectionValue(RoadNetworkColumns networkColumn)
            {
                if (CheckAndReadColumn(networkColumn, out var columnValue))
                {
                    var directionValue = 0;
                    if (int.TryParse(columnValue, out directionValue))
                        return directionValue;
                    else
                        Logs.Add($"Invalid Direction Value, current value is {columnValue}");
                }

                return 0;
            }

            /// <summary>
            /// Succeeds only when the logical column is mapped and the feature actually contains
            /// the mapped column name; on failure columnValue stays null. A successful read may
            /// still return an empty value.
            /// </summary>
            private bool CheckAndReadColumn(RoadNetworkColumns networkColumns, out string columnValue)
            {
                columnValue = null;
                if (_columnMapper.ContainsKey(networkColumns) && _columnValues.ContainsKey(_columnMapper[networkColumns]))
                {
                    columnValue = _columnValues[_columnMapper[networkColumns]];
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Turns features read from a file into contracts, keeping only those whose code is a key
        /// in args.RoadTypeMapper. fid numbers kept features from 1, while counter counts every
        /// feature read, so a log's row number is the position in the file. With five features
        /// where the second has an unknown code, counter runs 1 to 5 but ids run 1 to 4, and the
        /// third feature logs as row 3 with id 2.
        /// </summary>
        private static (List<RoadNetworkFeatureContract> features, List<SpatialFileReaderLogs> logs) CastFeatures(
            Collection<Feature> features, RoadNetworkAddingArgs args)
        {
            int fid = 1;
            int counter = 0;
            var errorList = new List<SpatialFileReaderLogs>();

            // Source column holding the road code; when Code has no mapping, this lookup throws
            // before any feature is read.
            var codeToInt32Index = args.ColumnMapper[RoadNetworkColumns.Code];
            var roadNetworkFeatures = new List<RoadNetworkFeatureContract>();

            // Code normalising is tried for each feature until the first parse failure; after
            // that, all later features use the raw code string unchanged.
            var firstAttempt = true;

            foreach (var feature in features)
            {
                counter++;
                var code = feature.ColumnValues[codeToInt32Index];

                if (firstAttempt)
                {
                    //此处是兼容 有些生成的数据 Code值格式为 8454442.00000 原版逻辑会读不出数据
                    try
                    {
                        // With these styles "8454442.00000" parses to 8454442 and "1E3" to 1000,
                        // but a non-zero fraction such as "12.5" throws, which turns normalising
                        // off for the rest of the file.
                        code = int.Parse(code, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent).ToString();
                    }
                    catch
                    {
                        firstAttempt = false;
                    }
                }
                // Features whose code has no road type are dropped without a log entry, though
                // they still advance counter.
                if (!args.RoadTypeMapper.ContainsKey(code))
                    continue;

                var featureColumnReader = new FeatureColumnReader(args.ColumnMapper, feature.ColumnValues);
                var roadType = args.RoadTypeMapper[code];
                var roadLinkIdStr = featureColumnReader.GetStringValue(RoadNetworkColumns.RoadNetworkFeatureId);
                // Invalid geometry is repaired first, so Location and Length below are both taken
                // from the same repaired shape.
                var validFeature = feature.IsGeometryValid() ? feature : feature.MakeValid();

                // Initialiser members run in order, so the RoadLinkId fallback reads fid before
                // RoadFeatureId increments it: a feature with no id value and fid 4 gets
                // RoadLinkId "4" and RoadFeatureId 4. Length measures only the first line of the
                // geometry, in metres, with its coordinates treated as metres. Direction is read
                // only when DirectionMapper has entries; otherwise it is 0.
                var roadNetworkFeatureContract = new RoadNetworkFeatureContract
                {
                    RoadLinkId = string.IsNullOrEmpty(roadLinkIdStr) ? fid.ToString() : roadLinkIdStr,
                    RoadFeatureId = fid++,
                    Code = roadType.Code,
                    Location = validFeature.GetWellKnownText().ToSqlGeometry(),
                    Length = new MultilineShape(validFeature.GetWellKnownBinary()).Lines.First().GetLength(GeographyUnit.Meter, DistanceUnit.Meter),
                    Name = featureColumnReader.GetStringValue(RoadNetworkColumns.Name),
                    Number = featureColumnReader.GetStringValue(RoadNetworkColumns.Number),
                    Direction = args.DirectionMapper.Any() ? featureColumnReader.GetDirectionValue(RoadNetworkColumns.Direction) : 0
                };

                // Each reverse speed copies its forward speed when the matching BothDirection flag
                // is set or Direction is non-zero; only a two-way feature without the flag reads
                // its own reverse column. For example, with Direction 1 and a reverse column of
                // 20, ReverseCarSpeed still equals CarSpeed.
                roadNetworkFeatureContract.CarSpeed = featureColumnReader.GetSpeed(RoadNetworkColumns.CarSpeed, roadType);
                roadNetworkFeatureContract.ReverseCarSpeed = args.CarSpeedBothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.CarSpeed :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.ReverseCarSpeed, roadType);

                roadNetworkFeatureContract.Car2 = featureColumnReader.GetSpeed(RoadNetworkColumns.Car2, roadType);
                roadNetworkFeatureContract.RevCar2 = args.Car2BothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.Car2 :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.RevCar2, roadType);

                roadNetworkFeatureContract.Car3 = featureColumnReader.GetSpeed(RoadNetworkColumns.Car3, roadType);
                roadNetworkFeatureContract.RevCar3 = args.Car3BothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.Car3 :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.RevCar3, roadType);

                roadNetworkFeatureContract.Car4 = featureColumnReader.GetSpeed(RoadNetworkColumns.Car4, roadType);
                roadNetworkFeatureContract.RevCar4 = args.Car4BothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.Car4 :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.RevCar4, roadType);

                roadNetworkFeatureContract.Car5 = featureColumnReader.GetSpeed(RoadNetworkColumns.Car5, roadType);
                roadNetworkFeatureContract.RevCar5 = args.Car5BothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.Car5 :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.RevCar5, roadType);

                roadNetworkFeatureContract.Car6 = featureColumnReader.GetSpeed(RoadNetworkColumns.Car6, roadType);
                roadNetworkFeatureContract.RevCar6 = args.Car6BothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.Car6 :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.RevCar6, roadType);

                roadNetworkFeatureContract.CycleSpeed = featureColumnReader.GetSpeed(RoadNetworkColumns.CycleSpeed, roadType);
                roadNetworkFeatureContract.ReverseCycleSpeed = args.CycleSpeedBothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.CycleSpeed :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.ReverseCycleSpeed, roadType);

                roadNetworkFeatureContract.WalkSpeed = featureColumnReader.GetSpeed(RoadNetworkColumns.WalkSpeed, roadType);
                roadNetworkFeatureContract.ReverseWalkSpeed = args.WalkSpeedBothDirectionChecked || roadNetworkFeatureContract.Direction != 0
                    ? roadNetworkFeatureContract.WalkSpeed :
                    featureColumnReader.GetSpeed(RoadNetworkColumns.ReverseWalkSpeed, roadType);

                roadNetworkFeatures.Add(roadNetworkFeatureContract);
                // Features are kept even when they logged problems. The logs are copied with
                // ToList and tagged with the file row and RoadLinkId.
                if (featureColumnReader.Logs.Any())
                    errorList.Add(new SpatialFileReaderLogs(counter, roadNetworkFeatureContract.RoadLinkId, featureColumnReader.Logs.ToList()));
            }

            return (roadNetworkFeatures, errorList);
        }

        /// <summary>
        /// Maps basemap features to contracts with AutoMapper, numbers them from fId, then resets
        /// every speed from the road type found by Code. fId is passed by value, so the caller's
        /// counter does not advance, unlike in the Link overload. Progress goes to busyMessage when
        /// one is given, otherwise to AppMessager.
        /// </summary>
        public static IEnumerable<RoadNetworkFeatureContract> CastFeatures(
            List<BasemapFeature> features,
            Dictionary<string, RoadTypeContract> roadTypeMapper,
            int fId =1,
            IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default)
        {
            // A single id is shared by every progress update and by the final clear at the end.
            var messageId = Guid.NewGuid();
            var message = string.Format(Settings.Default.InternalConversion, Settings.Default.preparing, Settings.Default.RoadNetworkFeature);
            if (busyMessage == null)
                AppMessager.SendMessage(messageId, message);
            else
                busyMessage.ChangeNotificationMessage(message);
            
            int counter = 0;
            var total = features.Count;
            var roadNetworkFeatureContracts = Mapper.Map<List<BasemapFeature>, RoadNetworkFeatureContract[]>(features);
            foreach (var f in roadNetworkFeatureContracts.WithCancellation(cancellationToken))
            {
                f.RoadFeatureId = fId++;
                int rId = 1;
                //依赖 上面 RoadFeatureId赋值
                if (f.RoadNetworkFeatureRestrictions !=  null)
                {
                    foreach (var r in f.RoadNetworkFeatureRestrictions.WithCancellation(cancellationToken))
                    {
                        // Restriction ids restart at 1 for each feature, so they repeat across
                        // features and differ only within one feature.
                        r.RoadNetworkFeatureRestrictionId = rId++;
                        r.RoadFeatureId = f.RoadFeatureId;
                    }
                }
                counter++;
                // Integer percentage: the first of three features gives 33 and the third gives
                // 100. The loop body never runs for an empty list, so total is not 0 here.
                message = string.Format(Settings.Default.InternalConversion, counter * 100 / total, Settings.Default.RoadNetworkFeature);
                if (busyMessage == null)
                    AppMessager.SendMessage(messageId, message);
                else
                    busyMessage.ChangeNotificationMessage(message);
            }
            // Clears the progress text through AppMessager, even when busyMessage was supplied.
            AppMessager.SendMessage(messageId, string.Empty);

            // ToList copies only references, so changes made here land on the objects in the
            // returned array. A Code with no entry in roadTypeMapper throws KeyNotFoundException.
            // Any speeds set by the mapping step are overwritten.
            roadNetworkFeatureContracts.ToList().ForeachWithCancellation(f =>
            {
                #region 顺向逆向速度相同处理
                var roadTypeSpeed = roadTypeMapper[f.Code.ToString()];
                f.CarSpeed = (double)roadTypeSpeed.CarSpeed;
                f.ReverseCarSpeed = (double)roadTypeSpeed.ReverseCarSpeed;

                // Car2 through RevCar6 are set from the road type's CarSpeed and ReverseCarSpeed
                // values.
                f.Car2 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar2 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car3 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar3 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car4 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar4 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car5 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar5 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car6 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar6 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.CycleSpeed = (double)roadTypeSpeed.CycleSpeed;
                f.ReverseCycleSpeed = (double)roadTypeSpeed.ReverseCycleSpeed;

                f.WalkSpeed = (double)roadTypeSpeed.WalkSpeed;
                f.ReverseWalkSpeed = (double)roadTypeSpeed.ReverseWalkSpeed;
                #endregion

                f.Location =  f.Location;
                // Length is the SqlGeometry length of Location in its coordinate units; here
                // Location is dereferenced without a null check.
                f.Length = (double)f.Location.STLength();
            }, cancellationToken);

            return roadNetworkFeatureContracts;
        }

        /// <summary>
        /// Expands links into contracts and shares fId by reference, so the caller sees the next
        /// free id and a later call continues the numbering. A link may yield several contracts,
        /// one per sub-link. Afterwards every speed is reset from the road type found by Code, and
        /// Length is recomputed.
        /// </summary>
        public static List<RoadNetworkFeatureContract> CastFeatures(IReadOnlyList<Link> links,
            Dictionary<string, RoadTypeContract> roadTypeMapper, ref int fId, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default)
        {
            busyMessage?.ChangeNotificationMessage(string.Format(Settings.Default.InternalConversion, Settings.Default.preparing, Settings.Default.RoadNetworkFeature));
            int counter = 0;
            var total = links.Count;
            // Capacity is 1.5 times the link count (300 for 200 links), and the list grows beyond
            // that if sub-links yield more contracts.
            var featureContracts = new List<RoadNetworkFeatureContract>((int)(links.Count * 1.5));
            foreach (var link in links.WithCancellation(cancellationToken))
            {
                var contracts = LinkToRoadNetworkFeatureContracts(link, ref fId);
                featureContracts.AddRange(contracts);
                counter++;
                var per = counter * 100 / total;
                // Reports only when the integer percentage is a multiple of ten. With three links
                // the values are 33, 66 and 100, so only 100 is shown. With 1000 links, links 100
                // to 109 all report 10.
                if (per % 10 == 0)
                {
                    busyMessage?.ChangeNotificationMessage(string.Format(Settings.Default.InternalConversion, per, Settings.Default.RoadNetworkFeature));
                }
            }

            featureContracts.ForeachWithCancellation(f =>
            {
                #region 顺向逆向速度相同处理
                // A Code missing from roadTypeMapper throws KeyNotFoundException here.
                var roadTypeSpeed = roadTypeMapper[f.Code.ToString()];
                f.CarSpeed = (double)roadTypeSpeed.CarSpeed;
                f.ReverseCarSpeed = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car2 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar2 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car3 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar3 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car4 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar4 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car5 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar5 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.Car6 = (double)roadTypeSpeed.CarSpeed;
                f.RevCar6 = (double)roadTypeSpeed.ReverseCarSpeed;

                f.CycleSpeed = (double)roadTypeSpeed.CycleSpeed;
                f.ReverseCycleSpeed = (double)roadTypeSpeed.ReverseCycleSpeed;

                f.WalkSpeed = (double)roadTypeSpeed.WalkSpeed;
                f.ReverseWalkSpeed = (double)roadTypeSpeed.ReverseWalkSpeed;
                #endregion

                // A contract with no geometry, such as one from a road link with neither vertices
                // nor sub-links, has a null Location and gets length 0.
                f.Length = (double)(f.Location?.STLength() ?? 0);
            }, cancellationToken);

            return featureContracts;
        }

        /// <summary>
        /// Builds the contracts for one link and advances id by one for each contract produced. A
        /// path link yields one contract with its virtual or vertex geometry. A road link yields
        /// one contract when it has no sub-links; otherwise it yields one contract per sub-link and
        /// the parent itself is not added. Any other link type yields one contract with no
        /// Location.
        /// </summary>
        private static List<RoadNetworkFeatureContract> LinkToRoadNetworkFeatureContracts(Link item, ref int id)
        {
            var featureContracts = new List<RoadNetworkFeatureContract>(10);
            var roadNetworkFeature = new RoadNetworkFeatureContract()
            {
                RoadFeatureId = id,
                RoadLinkId = item.RoadLinkId,
                Code =item.Code,
                Type = (int)item.Type,
                USRN =item.USRN
            };
            switch (item)
            {
                case PathLink pItem:
                    // When a virtual link is present, its geometry takes precedence over the
                    // vertex list.
                    roadNetworkFeature.Location = pItem.VirtualLink != null ?
                                                    pItem.VirtualLink.ToSqlGeometry() :
                                                    ("LINESTRING(" + pItem.Vertices.ConvertMultipleXY() + ")").ToSqlGeometry();
                    break;

                case RoadLink road:
                    roadNetworkFeature.Nature = (int)road.LinkDescription;
                    roadNetworkFeature.Name = road.Name;

                    #region 分路情况处理正逆向分路情况
                    // Nodes with GradeSeparation -1 are skipped. A tail node sets AGradeSeparation
                    // and a head node sets BGradeSeparation, and a later node with the same
                    // orientation overwrites an earlier one.
                    foreach (var head in item.DirectedNodes.Where(dNode => dNode.GradeSeparation != -1))
                    {
                        switch (head.Orientation)
                        {
                            case Orientation.Tail:
                                roadNetworkFeature.AGradeSeparation = head.GradeSeparation;
                                break;

                            case Orientation.Head:
                                roadNetworkFeature.BGradeSeparation = head.GradeSeparation;
                                break;
                        }
                    }
                    #endregion

                    #region 链路方向

                    // The first directed link gives -1 when its orientation is Head and 1
                    // otherwise; with no directed links, Direction stays 0.
                    if (item.DirectedLinks.Any())
                        roadNetworkFeature.Direction = item.DirectedLinks[0].Orientation == Orientation.Head ? -1 : 1;

                    #endregion

                    #region 单行线仅有一个禁止转向,那么该禁止转向发起 Head为另外一侧

                    // The first prohibited manoeuvre overrides the direction set above:
                    // EffectedHead Head gives -1, anything else gives 1. It is then removed from
                    // the link's own Restrictions list, which changes the input link, so
                    // converting the same link again would use the next prohibited manoeuvre.
                    if (item.Restrictions != null && item.Restrictions.Count != 0)
                    {
                        var firstRestrict =
                            item.Restrictions.FirstOrDefault(r =>
                                r.Instruction == Instruction.ProhibitedManoeuvre);
                        if (firstRestrict != null)
                        {
                            roadNetworkFeature.Direction = firstRestrict.EffectedHead ==
                                                           Orientation.Head
                                ? -1
                                : 1;
                            item.Restrictions.Remove(firstRestrict);
                        }
                    }

                    #endregion

                    // A road with vertices and no sub-links becomes a single contract; the break
                    // leads to the shared add at the end, which advances id.
                    if (road.Vertices != null && road.SubLinks.Count == 0)
                    {
                        roadNetworkFeature.Location =
                            ("LINESTRING(" + road.Vertices.ConvertMultipleXY() + ")").ToSqlGeometry();

                        #region 分Tail和Head 两个方向

                        //此链路已提取禁止转向
                        if (item.Restrictions != null && item.Restrictions.Count != 0)
                        {
                            // All remaining restrictions go to this one contract, numbered from 1
                            // and tied to its RoadFeatureId.
                            roadNetworkFeature.RoadNetworkFeatureRestrictions =
                                Mapper.Map<List<RoadNetworkFeatureRestrictionContract>>(item.Restrictions);
                            for (var rIndex = 0; rIndex < roadNetworkFeature.RoadNetworkFeatureRestrictions.Count; rIndex++)
                            {
                                var restrictionContract = roadNetworkFeature.RoadNetworkFeatureRestrictions[rIndex];
                                restrictionContract.RoadNetworkFeatureRestrictionId = rIndex + 1;
                                restrictionContract.RoadFeatureId = roadNetworkFeature.RoadFeatureId;
                            }
                        }

                        #endregion

                        break;
                    }

                    // Each sub-link becomes its own contract that takes the current id before id
                    // advances. RoadLinkId keeps the parent value on the first piece and adds an
                    // index suffix on the others. For example, link "L7" with three sub-links and
                    // id 10 gives "L7", "L7_1" and "L7_2" with ids 10, 11 and 12, leaving id at
                    // 13.
                    if (road.SubLinks.Count != 0)
                    {
                        for (int index = 0; index < road.SubLinks.Count; index++)
                        {
                            var subLinks = road.SubLinks[index];

                            var contract = new RoadNetworkFeatureContract
                            {
                                Code = roadNetworkFeature.Code,
                                Type = roadNetworkFeature.Type,
                                USRN = roadNetworkFeature.USRN,
                                RoadLinkId = roadNetworkFeature.RoadLinkId + (index == 0 ? "" : $"_{index}"),
                                Location = ("LINESTRING(" + subLinks.ConvertMultipleXY() + ")").ToSqlGeometry(),
                                RoadFeatureId = id,
                                Nature = roadNetworkFeature.Nature,
                                Name = roadNetworkFeature.Name,
                                Direction = roadNetworkFeature.Direction
                            };

                            #region 被分割线路的分路情况

                            // The first piece gets the restrictions whose EffectedHead is Tail,
                            // and the last piece gets those with Head. With a single sub-link only
                            // this first branch runs, so Head restrictions are not attached.
                            // Middle pieces get no restrictions.
                            if (index == 0)
                            {
                                contract.AGradeSeparation = roadNetworkFeature.AGradeSeparation;
                                contract.BGradeSeparation = roadNetworkFeature.AGradeSeparation;

                                var restrictions = item.Restrictions?.Where(r => r.EffectedHead == Orientation.Tail).ToList();
                                ApplyRestriction(contract, restrictions);
                            }
                            else if (index == road.SubLinks.Count - 1)
                            {
                                contract.AGradeSeparation = roadNetworkFeature.AGradeSeparation;
                                contract.BGradeSeparation = roadNetworkFeature.BGradeSeparation;

                                var restrictions = item.Restrictions?.Where(r => r.EffectedHead == Orientation.Head).ToList();
                                ApplyRestriction(contract, restrictions);
                            }
                            else
                            {
                                // featureContracts.Last() is the contract of the previous
                                // sub-link; it exists because index is at least 1 in this branch.
                                contract.AGradeSeparation = featureContracts.Last().AGradeSeparation;
                                contract.BGradeSeparation = featureContracts.Last().BGradeSeparation;
                            }

                            #endregion

                            id += 1;
                            featureContracts.Add(contract);
                        }

                        // Returns early, so the parent contract is never added and id is not
                        // advanced again.
                        return featureContracts;
                    }

                    break;
            }

            // Path links, road links without sub-links and any other link type end here as one
            // contract.
            id += 1;
            featureContracts.Add(roadNetworkFeature);
            return featureContracts;
        }

        /// <summary>
        /// Attaches restrictions numbered from 1 and stamps each with the contract's RoadFeatureId,
        /// so that id must be set before the call. Null or empty input leaves
        /// RoadNetworkFeatureRestrictions as it was.
        /// </summary>
        private static void ApplyRestriction(
            RoadNetworkFeatureContract featureContract,
            List<LinkRestriction> restrictions)
        {
            if (restrictions == null || restrictions.Count == 0)
            {
                return;
            }

            featureContract.RoadNetworkFeatureRestrictions = Mapper.Map<List<RoadNetworkFeatureRestrictionContract>>(restrictions);
            for (int rIndex = 0; rIndex < featureContract.RoadNetworkFeatureRestrictions.Count; rIndex++)
            {
                var restrictionContract = featureContract.RoadNetworkFeatureRestrictions[rIndex];
                restrictionContract.RoadNetworkFeatureRestrictionId = rIndex + 1;
                restrictionContract.RoadFeatureId = featureContract.RoadFeatureId;
            }
        }

        /// <summary>
        /// Reads the column schema of a .tab or .shp file and closes the layer in finally, even
        /// when reading throws. For any other extension LoadTabOrShp returns null, and the Open
        /// call then fails.
        /// </summary>
        public static IEnumerable<FeatureSourceColumn> GetColumns(string filename)
        {
            var layer = LoadTabOrShp(filename);
            try
            {
                layer.Open();
                var columns = layer.QueryTools.GetColumns();
                return columns;
            }
            finally
            {
                layer.Close();
            }
        }

        /// <summary>
        /// Returns the layer's bounding box as WKT; the same open, close and extension rules as
        /// GetColumns apply.
        /// </summary>
        public static string GetExtent(string filename)
        {
            var layer = LoadTabOrShp(filename) as Layer;
            try
            {
                layer.Open();
                var extend = layer.GetBoundingBox().GetWellKnownText();
                return extend;
            }
            finally
            {
                layer.Close();
            }
        }

        /// <summary>
        /// Reads all features with all columns and closes the layer before conversion, so
        /// CastFeatures works only on the in-memory collection. That collection is cleared once the
        /// contracts are built.
        /// </summary>
        public static (List<RoadNetworkFeatureContract> features, List<SpatialFileReaderLogs> logs) LoadRoadNetworkFile(RoadNetworkAddingArgs args)
        {
            var layer = LoadTabOrShp(args.Path);

            Collection<Feature> feats;
            try
            {
                layer.Open();
                feats = layer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);
            }
            finally
            {
                layer.Close();
            }

            var (features, logs) = CastFeatures(feats, args);

            feats.Clear();

            return (features, logs);
        }

        /// <summary>
        /// Chooses a loader by extension without regard to case, through ToUpper, so ".Shp" and
        /// ".SHP" both work, and both loaders open the file read-only. Any other extension, or
        /// none, returns null.
        /// </summary>
        public static FeatureLayer LoadTabOrShp(string filename)
        {
            FeatureLayer layer = null;

            var ext = Path.GetExtension(filename);
            if (ext != null)
            {
                switch (ext.ToUpper())
                {
                    case ".TAB":
                        layer = TabFileHelper.Load(filename, FileAccess.Read);
                        break;
                    case ".SHP":
                        layer = ShapeFileHelper.Load(filename, FileAccess.Read);
                        break;
                }
            }

            return layer;
        }
    }
}
