/*
 * Baseline migration whose Up and Down do nothing, so applying it changes no schema.
 */
namespace GARLELIO.Services.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class InitialModel : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
