using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class Add_IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            Sql(@"CREATE NONCLUSTERED INDEX [IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId] ON dbo.TripTime
                    (
                    	[TripHeaderId] ASC,
                    	[StopId] ASC,
                    	[DepartureTime] ASC,
                    	[ArrivalTime] ASC,
                    	[TripTimeId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }
        
        public override void Down()
        {
            DropIndex("dbo.TripTime", "IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202307260924217_Add_IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(Add_IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId));
    }
}
