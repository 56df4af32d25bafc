/*
 * Tests the road speed edit model of a road network and the write-back of edited speeds through
 * UpdateRoadNetworkSpeeds. The model is read from the stored network features, grouped by speed
 * column and road code, and named from the road types. The test stores one network with two
 * features and checks the model. It then edits one value in each of three columns and rereads the
 * features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Spitfire.Contract;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>The road speed edit model of a road network, and edited speeds written back, through the road network service.</summary>
    public class RoadSpeedEditTests
    {
        [Fact]
        public void Edit_model_shows_the_stored_speeds_per_road_type_and_edits_go_back_to_their_columns()
        {
            using var project = new TestProject("RoadSpeeds");
            int networkId;
            using (var context = project.Context())
            {
                // The network is saved first so its generated id can be set on the features.
                var network = new Entities.RoadNetwork { Name = "Roads", CreatedOn = DateTime.Now };
                context.RoadNetworks.Add(network);
                context.SaveChanges();
                networkId = network.RoadNetworkId;
                context.RoadTypes.Add(new Entities.RoadType { Code = 1, Name = "Main road" });
                context.RoadTypes.Add(new Entities.RoadType { Code = 2, Name = "Side street" });
                // Each feature stores a forward and a reverse speed for three columns
                // (CarSpeed/ReverseCarSpeed, WalkSpeed/ReverseWalkSpeed and Car2/RevCar2); Code
                // links it to a road type name.
                context.RoadNetworkFeatures.Add(new Entities.RoadNetworkFeature { RoadNetworkId = networkId, RoadFeatureId = 1, Code = 1, CarSpeed = 48, ReverseCarSpeed = 40, WalkSpeed = 5, ReverseWalkSpeed = 5, Car2 = 20, RevCar2 = 20 });
                context.RoadNetworkFeatures.Add(new Entities.RoadNetworkFeature { RoadNetworkId = networkId, RoadFeatureId = 2, Code = 2, CarSpeed = 30, ReverseCarSpeed = 30, WalkSpeed = 4, ReverseWalkSpeed = 4, Car2 = 15, RevCar2 = 15 });
                context.SaveChanges();
            }

            var roads = AutofacDependencyInjector.ResolveService<IRoadNetworkService>();
            // Road codes 1 and 2 are both requested, so each column holds one entry per code.
            var model = roads.GetRoadEditModel(networkId, new List<int> { 1, 2 });

            // Finds one code's entry in one column; Single fails the test if the code appears
            // twice or not at all.
            RoadSpeedContract Speed(SpeedColumn column, int code) => model.Speeds[column].Single(s => s.Code == code);
            Assert.Equal((48d, 40d, "Main road"), (Speed(SpeedColumn.Car, 1).Speed.Value, Speed(SpeedColumn.Car, 1).ReverseSpeed.Value, Speed(SpeedColumn.Car, 1).RoadName));
            Assert.Equal((30d, 30d, "Side street"), (Speed(SpeedColumn.Car, 2).Speed.Value, Speed(SpeedColumn.Car, 2).ReverseSpeed.Value, Speed(SpeedColumn.Car, 2).RoadName));
            Assert.Equal(4d, Speed(SpeedColumn.Walk, 2).Speed);
            // The edit view opens on its car column (CarSpeed), the same column as the stored Car speeds.
            Assert.Equal(new double?[] { 48, 30 }, model.ActiveSpeed.OrderBy(s => s.Code).Select(s => s.Speed));

            Speed(SpeedColumn.Car, 1).Speed = 50;
            Speed(SpeedColumn.Car2, 2).ReverseSpeed = 12;
            Speed(SpeedColumn.Walk, 1).Speed = 6;
            // The update is told which network to write to through the HeaderId of
            // ActiveRoadNetwork.
            model.ActiveRoadNetwork = new RoadNetworkContract { HeaderId = networkId };
            roads.UpdateRoadNetworkSpeeds(model);

            using (var context = project.Context())
            {
                var features = context.RoadNetworkFeatures.Where(f => f.RoadNetworkId == networkId).OrderBy(f => f.RoadFeatureId).ToList();
                // Feature 1 takes 50 and 6 from the edits; its other four values stay as stored.
                Assert.Equal((50d, 40d, 6d, 5d, 20d, 20d), (features[0].CarSpeed.Value, features[0].ReverseCarSpeed.Value, features[0].WalkSpeed.Value, features[0].ReverseWalkSpeed.Value, features[0].Car2.Value, features[0].RevCar2.Value));
                // Of feature 2, only RevCar2 changes, from 15 to 12.
                Assert.Equal((30d, 30d, 4d, 15d, 12d), (features[1].CarSpeed.Value, features[1].ReverseCarSpeed.Value, features[1].WalkSpeed.Value, features[1].Car2.Value, features[1].RevCar2.Value));
            }
        }
    }
}
