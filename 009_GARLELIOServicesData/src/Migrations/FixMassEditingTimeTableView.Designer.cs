namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class FixMassEditingTimeTableView : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(FixMassEditingTimeTableView));
        
        string IMigrationMetadata.Id
        {
            get { return "202301191706586_FixMassEditingTimeTableView"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
