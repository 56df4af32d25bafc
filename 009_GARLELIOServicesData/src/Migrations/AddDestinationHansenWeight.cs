using System;
using System.Data.Entity.Migrations;
using System.Resources;

namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddDestinationHansenWeight : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Destination", "HansenWeight", c => c.Double());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Destination", "HansenWeight");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202303151131238_AddDestinationHansenWeight"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddDestinationHansenWeight));
    }
}
