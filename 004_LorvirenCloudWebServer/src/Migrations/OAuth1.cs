/*
 * Moves the schema from server-only authentication to per-user OAuth credentials. Up adds a
 * Credentials table that links SupportServers and Users, and an AuthSyncs table that hangs off
 * Credentials. It adds OAuth client and endpoint columns to SupportServers and a nullable
 * PrimaryAuthSourceId on Companies. It also makes SupportServers.CompanyId required, with
 * cascading delete. Down reverses each step in dependency order and restores the nullable,
 * non-cascading CompanyId link.
 */
namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OAuth1 : DbMigration {
        /// <summary>
        /// Foreign keys and indexes are dropped before tables or columns, so nothing being removed
        /// or altered is still referenced.
        /// </summary>
        public override void Up() {
            // The foreign key and index on CompanyId are dropped first so the column can be
            // altered to non-nullable, then recreated with cascade delete at the end of Up.
            this.DropForeignKey( "dbo.SupportServers", "CompanyId", "dbo.Companies" );
            this.DropIndex( "dbo.SupportServers", new[] { "CompanyId" } );
            // The `false, true` arguments make Id non-nullable and an identity column, and
            // CredentialsId is a nullable key to Credentials.
            this.CreateTable( "dbo.AuthSyncs", c => new {
                Id = c.Int( false, true ),
                CredentialsId = c.Int(),
                LastQueueColumnName = c.String( unicode: false ),
                LastSyncColumnName = c.String( unicode: false ),
                LastQueueValue = c.String( unicode: false ),
                LastSyncValue = c.DateTime( precision: 0 ),
                CacheUrl = c.String( unicode: false ),
                CacheValue = c.DateTime( precision: 0 ),
                Enabled = c.Boolean( nullable: false ),
            } )
                .PrimaryKey( t => t.Id )
                .ForeignKey( "dbo.Credentials", t => t.CredentialsId )
                .Index( t => t.CredentialsId );
            
            // The third argument `true` on the ServerId foreign key turns on cascade delete, so
            // deleting a SupportServers row removes its Credentials rows. UserId stays nullable
            // and does not cascade.
            this.CreateTable( "dbo.Credentials", c => new {
                Id = c.Int( false, true ),
                ServerId = c.Int( false ),
                UserId = c.Int(),
                LoginName = c.String( unicode: false ),
                TokenCacheDate = c.DateTime( precision: 0 ),
                PasswordSecureString = c.String( unicode: false ),
                TokenString = c.String( unicode: false ),
                TokenType = c.String( unicode: false ),
                TokenExpirationDate = c.DateTime( precision: 0 ),
                RefreshTokenString = c.String( unicode: false ),
                RefreshTokenExpirationDate = c.DateTime( precision: 0 ),
                IsRenewable = c.Boolean( nullable: false ),
            } )
                .PrimaryKey( t => t.Id )
                .ForeignKey( "dbo.SupportServers", t => t.ServerId, true )
                .ForeignKey( "dbo.Users", t => t.UserId )
                .Index( t => t.ServerId )
                .Index( t => t.UserId );
            
            // PrimaryAuthSourceId points back at SupportServers while SupportServers.CompanyId
            // points at Companies, so the two tables reference each other. Only the CompanyId side
            // cascades.
            this.AddColumn( "dbo.Companies", "PrimaryAuthSourceId", c => c.Int() );
            this.AddColumn( "dbo.SupportServers", "AuthClientId", c => c.String( unicode: false ) );
            this.AddColumn( "dbo.SupportServers", "AuthClientSecret", c => c.String( unicode: false ) );
            this.AddColumn( "dbo.SupportServers", "AuthCodeUrl", c => c.String( unicode: false ) );
            this.AddColumn( "dbo.SupportServers", "AuthTokenUrl", c => c.String( unicode: false ) );
            this.AddColumn( "dbo.SupportServers", "AuthRefreshUrl", c => c.String( unicode: false ) );
            this.AddColumn( "dbo.SupportServers", "AuthRevokeUrl", c => c.String( unicode: false ) );
            // Any existing SupportServers row with a null CompanyId makes this step fail.
            this.AlterColumn( "dbo.SupportServers", "CompanyId", c => c.Int( nullable: false ) );
            this.CreateIndex( "dbo.Companies", "PrimaryAuthSourceId" );
            this.CreateIndex( "dbo.SupportServers", "CompanyId" );
            this.AddForeignKey( "dbo.Companies", "PrimaryAuthSourceId", "dbo.SupportServers", "Id" );
            this.AddForeignKey( "dbo.SupportServers", "CompanyId", "dbo.Companies", "Id", cascadeDelete: true );
        }
        
        /// <summary>
        /// Foreign keys are removed before the indexes and columns they use. Dropping the AuthSyncs
        /// foreign key first means the Credentials table can be dropped before AuthSyncs.
        /// </summary>
        public override void Down() {
            this.DropForeignKey( "dbo.SupportServers", "CompanyId", "dbo.Companies" );
            this.DropForeignKey( "dbo.AuthSyncs", "CredentialsId", "dbo.Credentials" );
            this.DropForeignKey( "dbo.Credentials", "UserId", "dbo.Users" );
            this.DropForeignKey( "dbo.Credentials", "ServerId", "dbo.SupportServers" );
            this.DropForeignKey( "dbo.Companies", "PrimaryAuthSourceId", "dbo.SupportServers" );
            this.DropIndex( "dbo.SupportServers", new[] { "CompanyId" } );
            this.DropIndex( "dbo.AuthSyncs", new[] { "CredentialsId" } );
            this.DropIndex( "dbo.Credentials", new[] { "UserId" } );
            this.DropIndex( "dbo.Credentials", new[] { "ServerId" } );
            this.DropIndex( "dbo.Companies", new[] { "PrimaryAuthSourceId" } );
            this.AlterColumn( "dbo.SupportServers", "CompanyId", c => c.Int() );
            this.DropColumn( "dbo.SupportServers", "AuthRevokeUrl" );
            this.DropColumn( "dbo.SupportServers", "AuthRefreshUrl" );
            this.DropColumn( "dbo.SupportServers", "AuthTokenUrl" );
            this.DropColumn( "dbo.SupportServers", "AuthCodeUrl" );
            this.DropColumn( "dbo.SupportServers", "AuthClientSecret" );
            this.DropColumn( "dbo.SupportServers", "AuthClientId" );
            this.DropColumn( "dbo.Companies", "PrimaryAuthSourceId" );
            this.DropTable( "dbo.Credentials" );
            this.DropTable( "dbo.AuthSyncs" );
            // The index and foreign key are rebuilt on the now-nullable column, and the foreign
            // key omits cascadeDelete, so deletes no longer cascade.
            this.CreateIndex( "dbo.SupportServers", "CompanyId" );
            this.AddForeignKey( "dbo.SupportServers", "CompanyId", "dbo.Companies", "Id" );
        }
    }
}
