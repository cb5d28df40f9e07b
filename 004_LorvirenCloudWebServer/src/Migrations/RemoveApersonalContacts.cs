namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class RemoveApersonalContacts : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(RemoveApersonalContacts));
        
        string IMigrationMetadata.Id {
            get { return "201510262233068_RemoveApersonalContacts"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            Sql("DELETE FROM ContactDetails WHERE ContactId IN (SELECT Id FROM Contacts WHERE ContactType IN (2,3))");
            Sql("DELETE FROM Contacts WHERE ContactType IN (2,3)");
        }
        
        public override void Down() {
        }
    }
}
