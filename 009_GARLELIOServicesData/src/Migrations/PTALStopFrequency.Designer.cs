namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class PTALStopFrequency : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PTALStopFrequency));
        
        string IMigrationMetadata.Id
        {
            get { return "202212221348485_PTALStopFrequency"; }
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
