namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode( "EntityFramework.Migrations", "6.0.0-20911" )]
    public sealed partial class OAuth1 : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager( typeof( OAuth1 ) );
        
        string IMigrationMetadata.Id {
            get { return "201701201954228_OAuth1"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return this.Resources.GetString( "Target" ); }
        }
    }
}
