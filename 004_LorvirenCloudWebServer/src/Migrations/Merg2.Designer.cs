namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class Merg2 : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Merg2));
        
        string IMigrationMetadata.Id {
            get { return "201409031423271_Merg2"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
