namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class MiscStuff : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(MiscStuff));
        
        string IMigrationMetadata.Id {
            get { return "201507062257348_MiscStuff"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
