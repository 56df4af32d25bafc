/*
 * Decompresses gzipped GML files into the temp folder and reads road network data from them into a
 * Roads object. ParseGML unzips every path first, then loads each XML document in turn and hands
 * it to two extractors that append to shared lists. RoadLink builds links with identifier,
 * description, length and polyline. RoadRouteInformation builds routing instructions with their
 * directed links. Elements and attributes are matched by local name only, so namespace prefixes do
 * not matter, and coordinate text is parsed with the invariant culture.
 */
namespace Core.Service.Helpers
{
    using Core.Common.Enumerations;
    using Core.Contract.Data;
    using Core.Contract.GML;
    using Core.Contract.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;

    public class GMLFile : IGMLFile
    {
        /// <summary>
        /// ParseGML returns its result and does not assign this property.
        /// </summary>
        public Roads Road { get; set; }

        public Roads ParseGML(string[] zippedGmlPaths)
        {
            // All files are unzipped before any is parsed; Select is lazy, so each document is
            // loaded only when the loop reaches it.
            var gmlPaths = GzUnzipper(zippedGmlPaths);
            var routeInfos = new List<RoadRouteInformation>();
            var roadLinks = new List<RoadLink>();
            var docs = gmlPaths.Select(XDocument.Load);
            foreach (var doc in docs)
            {
                RoadLink(roadLinks, doc);
                RoadRouteInformation(routeInfos, doc);
            }

            return new Roads { Links = roadLinks, RouteInfos = routeInfos };
        }

        private static void RoadLink(ICollection<RoadLink> roadLinks, XDocument doc)
        {
            // Collects every RoadLink element at any depth; each one yields a RoadLink entry even
            // when none of its child values are found.
            var links = doc.Descendants().Where(r => r.Name.LocalName == "RoadLink");
            foreach (var node in links)
            {
                var roadLink = new RoadLink();

                if (node != null)
                {
                    // The fid attribute becomes the TOID; a missing attribute leaves TOID unset.
                    var fId = node.Attributes().FirstOrDefault(a => a.Name.LocalName == "fid");
                    if (fId != null)
                    {
                        roadLink.TOID = fId.Value;
                    }
                }

                var description = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "descriptiveTerm");
                if (description != null)
                {
                    roadLink.DescriptiveTerm = description.Value;
                    // Spaces and hyphens are removed before the enum name is parsed, so a term
                    // such as "A-B C" is looked up as "ABC". The lookup is case-sensitive and
                    // throws for a term with no matching member, which ends the whole ParseGML
                    // call. The enum value is then stored as a 16-bit number.
                    roadLink.DescriptiveTermValue = Convert.ToInt16((ITNRoadDescriptiveTerm)Enum.Parse(typeof(ITNRoadDescriptiveTerm), description.Value.Replace(" ", "").Replace("-", "")));
                }

                var nOfR = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "natureOfRoad");
                if (nOfR != null)
                {
                    roadLink.NatureOfRoad = nOfR.Value;
                }

                var lenght = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "length");

                if (lenght != null)
                {
                    // The invariant culture makes "12.5" parse as twelve and a half whatever the
                    // machine's regional settings.
                    roadLink.LinkLength = Convert.ToDouble(lenght.Value, CultureInfo.InvariantCulture);
                }

                var coordinates = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "coordinates");
                if (coordinates != null)
                {
                    // Only the first coordinates element under the link is turned into the
                    // polyline.
                    roadLink.PolyLine = ExtractMultipleXY(coordinates.Value);
                }

                roadLinks.Add(roadLink);
            }
        }

        private static void RoadRouteInformation(ICollection<RoadRouteInformation> roadRouteInfos, XContainer doc)
        {
            var roadInfos = doc.Descendants().Where(r => r.Name.LocalName == "RoadRouteInformation");
            foreach (var node in roadInfos)
            {
                var roadRoute = new RoadRouteInformation();
                if (node != null)
                {
                    var fId = node.Attributes().FirstOrDefault(a => a.Name.LocalName == "fid");
                    if (fId != null)
                    {
                        roadRoute.TOID = fId.Value;
                    }
                }

                var instruction = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "instruction");

                if (instruction != null)
                {
                    roadRoute.Instruction = instruction.Value;
                    // Exact, case-sensitive matches on the instruction text pick the
                    // InstructionType. Any other text maps to None, and a missing instruction
                    // element leaves the type at its default.
                    if (instruction.Value.Equals("No Turn"))
                    {
                        roadRoute.InstructionType = InstructionType.NoTurn;
                    }
                    else if (instruction.Value.Equals("Mandatory Turn"))
                    {
                        roadRoute.InstructionType = InstructionType.MandatoryTurn;
                    }

                    else if (instruction.Value.Equals("One Way"))
                    {
                        roadRoute.InstructionType = InstructionType.OneWay;
                    }
                    else if (instruction.Value.Equals("No Entry"))
                    {
                        roadRoute.InstructionType = InstructionType.NoEntry;
                    }
                    else
                    {
                        roadRoute.InstructionType = InstructionType.None;
                    }
                }

                var exceptType = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "Type");
                if (exceptType != null)
                {
                    roadRoute.Exception = $"Except for Vehicle Type {exceptType.Value}";
                }

                // When both Type and Load are present, the Load text replaces the Type text, so
                // Exception holds only one of them.
                var exceptLoad = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "Load");
                if (exceptLoad != null)
                {
                    roadRoute.Exception = $"Except for Load Type {exceptLoad.Value}";
                }

                var classification = node.Descendants().FirstOrDefault(r => r.Name.LocalName == "classification");

                if (classification != null)
                {
                    roadRoute.Classification = classification.Value;
                }

                // A directed link is kept only when it has both an orientation and an href
                // attribute; others are skipped without notice.
                var directedLinks = node.Descendants().Where(r => r.Name.LocalName == "directedLink");
                foreach (var link in directedLinks)
                {
                    if (link != null)
                    {
                        var orientation = link.Attributes().FirstOrDefault(a => a.Name.LocalName == "orientation");
                        if (orientation != null)
                        {
                            var href = link.Attributes().FirstOrDefault(a => a.Name.LocalName == "href");
                            if (href != null)
                            {
                                roadRoute.DirectedLinks.Add(new DirectedLink(orientation.Value, href.Value));
                            }
                        }
                    }
                }
                roadRouteInfos.Add(roadRoute);
            }
        }

        /// <summary>
        /// Parses a space-separated list of "x,y" pairs. Empty tokens from repeated spaces are
        /// dropped, because an empty token splits to one empty string and the &amp;&amp; stops
        /// before reading xy[1]. Any other token must contain a comma, and values after the second
        /// are ignored. Example: "1.5,2.5  3,4" gives the points (1.5, 2.5) and (3, 4).
        /// </summary>
        public static List<Point> ExtractMultipleXY(string value)
        {
            return value.Split(' ')
                .Select(val => val.Split(','))
                .Where(xy => !string.IsNullOrEmpty(xy[0]) && !string.IsNullOrEmpty(xy[1]))
                .Select(xy => new Point(Convert.ToDouble(xy[0], CultureInfo.InvariantCulture), Convert.ToDouble(xy[1], CultureInfo.InvariantCulture)))
                .ToList();
        }

        /// <summary>
        /// Parses one "x,y" pair with the invariant culture; the string must contain at least one
        /// comma.
        /// </summary>
        public static Point ExtractSingleXY(string value)
        {
            var xy = value.Split(',');
            return new Point(Convert.ToDouble(xy[0], CultureInfo.InvariantCulture), Convert.ToDouble(xy[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Decompresses each .gz file into the directory named by the TEMP environment variable and
        /// returns the output paths in input order. The output name is the input name minus its
        /// last extension, e.g. roads.gml.gz becomes roads.gml in TEMP, and File.Create overwrites
        /// any file already there. TEMP must be set, since Path.Combine rejects a null path.
        /// </summary>
        public static List<string> GzUnzipper(string[] zipFilePaths)
        {
            var destinationPaths = new List<string>(zipFilePaths.Count());
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            foreach (var zipFilePath in zipFilePaths)
            {
                var destinationFilePath = Path.Combine(tempPath, Path.GetFileNameWithoutExtension(zipFilePath));

                using (Stream sourceStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                using (GZipStream gzipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                using (FileStream destinationStream = File.Create(destinationFilePath))
                {
                    gzipStream.CopyTo(destinationStream);
                }
                destinationPaths.Add(destinationFilePath);
            }
            return destinationPaths;
        }
    }
}
