namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class DevicesInSessions : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(DevicesInSessions));
        
        string IMigrationMetadata.Id
        {
            get { return "201512162248169_No-Op"; }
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
