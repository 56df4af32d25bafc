using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class HeadersStatus : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.PTNetwork", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.RoadNetwork", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.PTALResultHeaders", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.OriginHeader", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.ResultHeader", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.CensusHeaders", "Status", c => c.Int(nullable: false, defaultValue: 1));
            AddColumn("dbo.DestinationHeader", "Status", c => c.Int(nullable: false, defaultValue: 1));
        }

        public override void Down()
        {
            DropColumn("dbo.DestinationHeader", "Status");
            DropColumn("dbo.CensusHeaders", "Status");
            DropColumn("dbo.ResultHeader", "Status");
            DropColumn("dbo.OriginHeader", "Status");
            DropColumn("dbo.PTALResultHeaders", "Status");
            DropColumn("dbo.RoadNetwork", "Status");
            DropColumn("dbo.PTNetwork", "Status");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202303201632310_HeadersStatus"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(HeadersStatus));
    }
}
