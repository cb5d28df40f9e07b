namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class DeviceSessions : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(DeviceSessions));
        
        string IMigrationMetadata.Id
        {
            get { return "201512161858326_DeviceSessions"; }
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
