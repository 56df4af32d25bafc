using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddResultBestVisitTime : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Result", "BestVisitTime", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Result", "BestVisitTime");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202305021508139_AddResultBestVisitTime"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddResultBestVisitTime));
    }
}
