namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class GlassSetups : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(GlassSetups));
        
        string IMigrationMetadata.Id
        {
            get { return "201608191736291_GlassSetups"; }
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
