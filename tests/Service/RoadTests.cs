/*
 * Tests two road-geometry parts: parsing a gzip-compressed ITN GML file into road links and route
 * information, and snapping points onto a road with VirtualLinkProvider. Each snap adds a
 * connector line to the road and splits the road into slices. The parse test writes the Gml
 * constant to a temporary .gml.gz file and deletes it afterwards; the snap test works only in
 * memory.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Basemap.IO.Contract.GMLRoad;
using Basemap.IO.Contract.ITN;
using Core.Common.Enumerations;
using Core.Service.Helpers;
using Core.Service.Thinkgeo;
using PointMap.Geometry;
using Xunit;

namespace Tests.Service
{
    public class RoadTests
    {
        /// <summary>
        /// Two road links and one route rule over them; the second link has no natureOfRoad element
        /// and a double space between its coordinate pairs.
        /// </summary>
        private const string Gml = @"<osgb:FeatureCollection xmlns:osgb='http://www.ordnancesurvey.co.uk/xml/namespaces/osgb' xmlns:gml='http://www.opengis.net/gml' xmlns:xlink='http://www.w3.org/1999/xlink'>
  <osgb:networkMember><osgb:RoadLink fid='osgb1'>
    <osgb:descriptiveTerm>A Road</osgb:descriptiveTerm><osgb:natureOfRoad>Single Carriageway</osgb:natureOfRoad><osgb:length>141.5</osgb:length>
    <osgb:polyline><gml:LineString><gml:coordinates>0,0 100,100</gml:coordinates></gml:LineString></osgb:polyline>
  </osgb:RoadLink></osgb:networkMember>
  <osgb:networkMember><osgb:RoadLink fid='osgb2'>
    <osgb:descriptiveTerm>Local Street</osgb:descriptiveTerm><osgb:length>100</osgb:length>
    <osgb:polyline><gml:LineString><gml:coordinates>100,100  100,200</gml:coordinates></gml:LineString></osgb:polyline>
  </osgb:RoadLink></osgb:networkMember>
  <osgb:networkMember><osgb:RoadRouteInformation fid='osgb3'>
    <osgb:directedLink orientation='+' xlink:href='#osgb1'/><osgb:directedLink orientation='-' xlink:href='#osgb2'/>
    <osgb:instruction>No Turn</osgb:instruction>
    <osgb:environmentQualifier><osgb:exceptFor><osgb:Type>Buses</osgb:Type></osgb:exceptFor></osgb:environmentQualifier>
  </osgb:RoadRouteInformation></osgb:networkMember>
</osgb:FeatureCollection>";

        [Fact]
        public void An_ITN_GML_file_parses_into_road_links_and_a_turn_restriction()
        {
            var path = Path.Combine(Path.GetTempPath(), $"itn-{Guid.NewGuid():N}.gml.gz");
            // The GZipStream must be disposed before parsing so that all the compressed data is
            // written to the file.
            using (var gzip = new GZipStream(File.Create(path), CompressionMode.Compress))
            {
                var bytes = Encoding.UTF8.GetBytes(Gml);
                gzip.Write(bytes, 0, bytes.Length);
            }
            try
            {
                var roads = new GMLFile().ParseGML(new[] { path });

                // A missing natureOfRoad reads as null, and the descriptive term is kept both as
                // text and as its ITNRoadDescriptiveTerm value.
                Assert.Equal(new[] { ("osgb1", "A Road", (int)ITNRoadDescriptiveTerm.ARoad, "Single Carriageway", 141.5), ("osgb2", "Local Street", (int)ITNRoadDescriptiveTerm.LocalStreet, null, 100d) },
                    roads.Links.Select(l => (l.TOID, l.DescriptiveTerm, l.DescriptiveTermValue, l.NatureOfRoad, l.LinkLength)));
                // The double space in the second link's coordinates still yields exactly two
                // points.
                Assert.Equal(new[] { "0,0 100,100", "100,100 100,200" }, roads.Links.Select(l => string.Join(" ", l.PolyLine.Select(p => $"{p.X},{p.Y}"))));
                var rule = Assert.Single(roads.RouteInfos);
                // The exceptFor type becomes the text "Except for Vehicle Type Buses".
                Assert.Equal(("osgb3", "No Turn", InstructionType.NoTurn, "Except for Vehicle Type Buses"), (rule.TOID, rule.Instruction, rule.InstructionType, rule.Exception));
                Assert.Equal(new[] { ("+", "#osgb1"), ("-", "#osgb2") }, rule.DirectedLinks.Select(d => (d.Orientation, d.Link)));
            }
            finally
            {
                File.Delete(path);
                // File.Delete does not throw for a missing file, so this also removes a copy with
                // the same name minus .gz, if one was left in the temp folder.
                File.Delete(Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path)));
            }
        }

        [Fact]
        public void A_virtual_link_snaps_a_point_onto_a_road_and_a_second_snap_splits_only_the_piece_it_falls_on()
        {
            var road = new RoadLink { RoadLinkId = "R1", Vertices = { new BasemapPoint(0, 0), new BasemapPoint(100, 0) } };
            var provider = new VirtualLinkProvider();

            var link = provider.AddVirtualLinks(road, new BasemapPoint(40, 30), "V1");
            // The point (40, 30) drops onto the road at (40, 0), and the virtual link runs from
            // the point to that foot.
            Assert.Equal(("LINESTRING (40 30, 40 0)", RoadTypes.Virtual, 3010, "V1"), (link.VirtualLink, link.Type, link.Code, link.RoadLinkId));
            // The road splits at the foot into two slices, the second running back from the end at
            // 100.
            Assert.Equal(new[] { "LINESTRING (0 0, 40 0)", "LINESTRING (100 0, 40 0)" }, road.SlicesWKT);

            link = provider.AddVirtualLinks(road, new BasemapPoint(70, -20), "V2");
            Assert.Equal("LINESTRING (70 -20, 70 0)", link.VirtualLink);
            // The foot (70, 0) falls on the slice from 100 to 40, which becomes 100 to 70, and a
            // new 40 to 70 slice is added at the end; the first slice is untouched.
            Assert.Equal(new[] { "LINESTRING (0 0, 40 0)", "LINESTRING (100 0, 70 0)", "LINESTRING (40 0, 70 0)" }, road.SlicesWKT);
        }
    }
}
