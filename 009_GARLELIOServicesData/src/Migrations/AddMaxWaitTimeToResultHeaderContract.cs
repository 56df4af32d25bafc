using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddMaxWaitTimeToResultHeaderContract : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.ResultHeader", "MaximumWaitTime", c => c.Int(nullable: true));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResultHeader", "MaximumWaitTime");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202306191902414_AddMaxWaitTimeToResultHeaderContract"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddMaxWaitTimeToResultHeaderContract));
    }
}
