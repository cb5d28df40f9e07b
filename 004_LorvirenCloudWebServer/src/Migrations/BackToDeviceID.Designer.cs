namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class BackToDeviceID : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BackToDeviceID));
        
        string IMigrationMetadata.Id {
            get { return "201408281605358_BackToDeviceID"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
