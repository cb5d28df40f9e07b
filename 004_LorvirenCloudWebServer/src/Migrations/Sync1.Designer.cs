namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class Sync1 : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Sync1));
        
        string IMigrationMetadata.Id {
            get { return "201408281324250_Sync1"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
