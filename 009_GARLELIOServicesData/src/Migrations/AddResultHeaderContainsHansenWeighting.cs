using System;
using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddResultHeaderContainsHansenWeighting : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.ResultHeader", "ContainsHansenWeighting", c => c.Boolean(nullable: false, defaultValue: false));

        }
        
        public override void Down()
        {
            DropColumn("dbo.ResultHeader", "ContainsHansenWeighting");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202305101029123_AddResultHeaderContainsHansenWeighting"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddResultHeaderContainsHansenWeighting));
    }
}
