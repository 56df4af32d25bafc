using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class RemoveUnneededVehicleTypes : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            DropIndex("TripTime", "IX_TripHeaderId_VehicleType_ArrivalTime_DepartureTime");
            DropIndex("TripTime", "IX_PTNetworkId_ArrivalTime_DepartureTime_VehicleType_TripHeaderId");
            DropIndex("TripTime", "IX_VehicleType");

            DropColumn("TripHeader", "VehicleType");
            DropColumn("TripTime", "VehicleType");

            Sql(@"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_ArrivalTime_DepartureTime_TripHeaderId] ON [dbo].[TripTime]
                (
                	[PTNetworkId] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC,
                	[TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");            
            
            Sql(@"CREATE NONCLUSTERED INDEX [IX_TripHeaderId_ArrivalTime_DepartureTime] ON [dbo].[TripTime]
                (
                	[TripHeaderId] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            
        }

        public override void Down()
        {
            Sql(@"ALTER TABLE TripHeader
                  ADD VehicleType [int] NOT NULL DEFAULT(0)");

            Sql(@"ALTER TABLE TripTime
                  ADD VehicleType [int] NOT NULL DEFAULT(0)");

            DropIndex("TripTime", "IX_PTNetworkId_ArrivalTime_DepartureTime_TripHeaderId");
            DropIndex("TripTime", "IX_TripHeaderId_ArrivalTime_DepartureTime");

            Sql(@"CREATE NONCLUSTERED INDEX [IX_VehicleType] ON [dbo].[TripTime]
                (
                	[VehicleType] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            
            Sql(@"CREATE NONCLUSTERED INDEX [IX_TripHeaderId_VehicleType_ArrivalTime_DepartureTime] ON [dbo].[TripTime]
                (
                	[TripHeaderId] ASC,
                	[VehicleType] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            
            Sql(@"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_ArrivalTime_DepartureTime_VehicleType_TripHeaderId] ON [dbo].[TripTime]
                (
                	[PTNetworkId] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC,
                	[VehicleType] ASC,
                	[TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202303140432418_RemoveUnneededVehicleTypes"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(RemoveUnneededVehicleTypes));
    }
}
