namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class MapUsersToDevices : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(MapUsersToDevices));
        
        string IMigrationMetadata.Id {
            get { return "201408291342508_MapUsersToDevices"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
