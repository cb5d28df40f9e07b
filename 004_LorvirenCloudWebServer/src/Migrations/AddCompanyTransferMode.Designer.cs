namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class AddCompanyTransferMode : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddCompanyTransferMode));
        
        string IMigrationMetadata.Id {
            get { return "201508111853445_AddCompanyTransferMode"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
