/*
 * Fills the context's vehicle-type and road-type tables with fixed reference rows each time Entity
 * Framework seeds the database after migrations. The Seed override upserts every row by its Name,
 * so running it again updates existing rows instead of adding duplicates, and it renames one older
 * vehicle name in place. All changes stay pending in the context until a single SaveChanges call
 * at the end. Any exception along the way is caught and logged rather than passed to the caller.
 */
using System;
using System.Data.Entity.Migrations;
using System.Linq;
using GARLELIO.Services.Data.ContextBase;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data.Migrations
{
    /// <summary>
    /// Ties code-based migrations and the seed step to TRACCDbContext.
    /// </summary>
    internal sealed class Configuration : DbMigrationsConfiguration<TRACCDbContext>
    {
        public Configuration()
        {
            // With automatic migrations off, a model change reaches the schema only through an
            // explicit migration class, and the database is not altered to match the model on its
            // own.
            AutomaticMigrationsEnabled = false;
        }

        /// <summary>
        /// Entity Framework calls this after migrating to the latest version, which can happen on
        /// every update, so each step here must give the same result when repeated over data that
        /// is already seeded.
        /// </summary>
        protected override void Seed(TRACCDbContext context)
        {
            // The null-conditional chain turns a missing context, database or connection into an
            // empty part of the message, so building the message does not throw.
            Core.Common.Logger.AppLogger.LogDbInfo("Seeding initialized database: '" + context?.Database?.Connection?.Database + "'");

            // Every upsert and the final SaveChanges sit inside one try, so a failure before
            // SaveChanges leaves all pending changes unsaved.
            try
            {
                // Adds one vehicle row for each value the enum defines; ToString gives the member
                // name, which becomes the Name key.
                foreach (var value in Enum.GetValues(typeof(Basemap.IO.Contract.CIF.Lite.VehicleType)))
                {
                    // AddOrUpdate looks for a row whose Name matches. If one exists, its values
                    // are replaced from the new entity; otherwise the entity is added, so a second
                    // run adds nothing.
                    context.VehicleTypes.AddOrUpdate(x => x.Name, new VehicleType { Name = value.ToString() });
                }

                // Others is added beside the enum names because it is a literal, not an enum
                // member.
                context.VehicleTypes.AddOrUpdate(x => x.Name, new VehicleType { Name = "Others" });

                // This query reads the database, not the rows added earlier in this method,
                // because those are still only pending.
                var dbModel = context.VehicleTypes.FirstOrDefault(x => x.Name == "Not Assign");

                if (dbModel != null)
                {
                    // Renaming the tracked entity keeps its key, so rows that refer to it still
                    // do, and the change is written at SaveChanges. Upserting the new name instead
                    // would keep the old row and add a second one.
                    dbModel.Name = "Not Assigned";
                }
                else if (context.VehicleTypes.FirstOrDefault(x => x.Name == "Not Assigned") == null)
                {
                    // Reached only when neither spelling is stored, so a fresh database gets the
                    // row while one that already holds Not Assigned is left alone.
                    context.VehicleTypes.AddOrUpdate(x => x.Name, new VehicleType { Name = "Not Assigned" });
                }

                // Road types are also keyed by Name. On a rerun, the Code and every speed of an
                // existing row are overwritten with the values below, so changes made to these
                // rows elsewhere go back to these defaults. Renaming an entry here adds a new row
                // and leaves the old one in place. In every row, Car2 to Car6 equal CarSpeed and
                // each reverse value equals its forward value. For example, Motorway carries 100
                // in all twelve car fields and zero for walking and cycling.
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Motorway", Code = 3000, CarSpeed = 100d, ReverseCarSpeed = 100d, Car2 = 100d, RevCar2 = 100d, Car3 = 100d, RevCar3 = 100d, Car4 = 100d, RevCar4 = 100d, Car5 = 100d, RevCar5 = 100d, Car6 = 100d, RevCar6 = 100d, WalkSpeed = 0d, ReverseWalkSpeed = 0d, CycleSpeed = 0d, ReverseCycleSpeed = 0d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "ARoad", Code = 3001, CarSpeed = 75d, ReverseCarSpeed = 75d, Car2 = 75d, RevCar2 = 75d, Car3 = 75d, RevCar3 = 75d, Car4 = 75d, RevCar4 = 75d, Car5 = 75d, RevCar5 = 75d, Car6 = 75d, RevCar6 = 75d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "BRoad", Code = 3002, CarSpeed = 65d, ReverseCarSpeed = 65d, Car2 = 65d, RevCar2 = 65d, Car3 = 65d, RevCar3 = 65d, Car4 = 65d, RevCar4 = 65d, Car5 = 65d, RevCar5 = 65d, Car6 = 65d, RevCar6 = 65d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "MinorRoad", Code = 3004, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "PrivateRoadRestrictedAccess", Code = 3006, CarSpeed = 30d, ReverseCarSpeed = 30d, Car2 = 30d, RevCar2 = 30d, Car3 = 30d, RevCar3 = 30d, Car4 = 30d, RevCar4 = 30d, Car5 = 30d, RevCar5 = 30d, Car6 = 30d, RevCar6 = 30d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "LocalStreet", Code = 3007, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "NotClassified", Code = 4011, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Unclassified", Code = 4012, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "PrivateRoadPubliclyAccessible", Code = 3008, CarSpeed = 30d, ReverseCarSpeed = 30d, Car2 = 30d, RevCar2 = 30d, Car3 = 30d, RevCar3 = 30d, Car4 = 30d, RevCar4 = 30d, Car5 = 30d, RevCar5 = 30d, Car6 = 30d, RevCar6 = 30d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                // UrbanMotorway follows the Motorway pattern, with 80 in all car fields and zero
                // for walking and cycling.
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "UrbanMotorway", Code = 3503, CarSpeed = 80d, ReverseCarSpeed = 80d, Car2 = 80d, RevCar2 = 80d, Car3 = 80d, RevCar3 = 80d, Car4 = 80d, RevCar4 = 80d, Car5 = 80d, RevCar5 = 80d, Car6 = 80d, RevCar6 = 80d, WalkSpeed = 0d, ReverseWalkSpeed = 0d, CycleSpeed = 0d, ReverseCycleSpeed = 0d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "SharedUse", Code = 3510, CarSpeed = 30d, ReverseCarSpeed = 30d, Car2 = 30d, RevCar2 = 30d, Car3 = 30d, RevCar3 = 30d, Car4 = 30d, RevCar4 = 30d, Car5 = 30d, RevCar5 = 30d, Car6 = 30d, RevCar6 = 30d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "ARoadPrimary", Code = 4001, CarSpeed = 75d, ReverseCarSpeed = 75d, Car2 = 75d, RevCar2 = 75d, Car3 = 75d, RevCar3 = 75d, Car4 = 75d, RevCar4 = 75d, Car5 = 75d, RevCar5 = 75d, Car6 = 75d, RevCar6 = 75d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "BRoadPrimary", Code = 4002, CarSpeed = 65d, ReverseCarSpeed = 65d, Car2 = 65d, RevCar2 = 65d, Car3 = 65d, RevCar3 = 65d, Car4 = 65d, RevCar4 = 65d, Car5 = 65d, RevCar5 = 65d, Car6 = 65d, RevCar6 = 65d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "ClassifiedUnnumbered", Code = 4004, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "LocalAccessRoad", Code = 4006, CarSpeed = 30d, ReverseCarSpeed = 30d, Car2 = 30d, RevCar2 = 30d, Car3 = 30d, RevCar3 = 30d, Car4 = 30d, RevCar4 = 30d, Car5 = 30d, RevCar5 = 30d, Car6 = 30d, RevCar6 = 30d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "RestrictedLocalAccessRoad", Code = 4007, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "SecondaryAccessRoad", Code = 4009, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "RestrictedSecondaryAccessRoad", Code = 4010, CarSpeed = 35d, ReverseCarSpeed = 35d, Car2 = 35d, RevCar2 = 35d, Car3 = 35d, RevCar3 = 35d, Car4 = 35d, RevCar4 = 35d, Car5 = 35d, RevCar5 = 35d, Car6 = 35d, RevCar6 = 35d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                // Apart from Ignore, NotAccessible is the only road kind with every speed set to
                // zero.
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "NotAccessible", Code = 3511, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 0d, ReverseWalkSpeed = 0d, CycleSpeed = 0d, ReverseCycleSpeed = 0d });
                // From here through Footbridge, every car field is zero. Alley, Footpath and
                // Footbridge give cycling the same 4.8 as walking, while the others use 16.
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Alley", Code = 3009, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 4.8, ReverseCycleSpeed = 4.8 });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Footpath", Code = 3010, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 4.8, ReverseCycleSpeed = 4.8 });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "CanalPath", Code = 3011, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "ConnectionSpeed", Code = 3502, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Bridleway", Code = 3504, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "CyclePath", Code = 3505, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 16d, ReverseCycleSpeed = 16d });
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Footbridge", Code = 3507, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 4.8, ReverseWalkSpeed = 4.8, CycleSpeed = 4.8, ReverseCycleSpeed = 4.8 });
                // Ignore uses Code 2, well outside the 3000 and 4000 ranges of the other codes,
                // and zero for every mode.
                context.RoadTypes.AddOrUpdate(x => x.Name, new RoadType { Name = "Ignore", Code = 2, CarSpeed = 0d, ReverseCarSpeed = 0d, Car2 = 0d, RevCar2 = 0d, Car3 = 0d, RevCar3 = 0d, Car4 = 0d, RevCar4 = 0d, Car5 = 0d, RevCar5 = 0d, Car6 = 0d, RevCar6 = 0d, WalkSpeed = 0d, ReverseWalkSpeed = 0d, CycleSpeed = 0d, ReverseCycleSpeed = 0d });

                // One save writes the vehicle upserts, the rename and the road upserts together;
                // nothing before this line writes to the database.
                context.SaveChanges();
                
                // Logged only when SaveChanges returns without throwing.
                Core.Common.Logger.AppLogger.LogDbInfo("Seeding initialized database completed.");
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the migration run that called Seed
                // carries on and the failure appears only in the log.
                Core.Common.Logger.AppLogger.LogDbError("Seeding initialized database failed, '" + ex.Message + "'", ex);
            }
        }
    }
}
