using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Files : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Files));
        
        string IMigrationMetadata.Id
        {
            get { return "201406210154303_Files"; }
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
