namespace GARLELIO.Services.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class TripHeaderRelationshipToRouteHeader : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(TripHeaderRelationshipToRouteHeader));
        
        string IMigrationMetadata.Id
        {
            get { return "202302171554205_TripHeaderRelationshipToRouteHeader"; }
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
