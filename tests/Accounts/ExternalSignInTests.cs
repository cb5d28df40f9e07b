/*
 * Drives the token sign-in with a company's support server through CredentialsManager and
 * UserManager, against a TokenEndpoint that issues codes and answers token requests at the
 * configured address. Each test adds a SupportServer row for a new company with a unique client id
 * and gives the endpoint the same id and secret. The first test follows a code through a login
 * token, a sync state and a new local user, then links an existing user and refreshes its token;
 * the second shows that refused codes, refresh tokens and secrets leave no token stored.
 */
using System;
using System.Configuration;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using SupportServer;
using SupportServerRow = Lorviren.Cloud.Models.SupportServer;
using Xunit;

namespace Lorviren.Tests.Accounts
{
    /// <summary>Tokens from a company's support server (the stand-in in stubs/SupportServer, at the address of the
    /// setting "supportServerUrl"), the sync link and the local user of an external one.</summary>
    public class ExternalSignInTests
    {
        /// <summary>
        /// This address is passed both to the server row and to TokenEndpoint, so requests built
        /// from the row reach the endpoint.
        /// </summary>
        private static readonly string Address = ConfigurationManager.AppSettings["supportServerUrl"];

        private static SupportServerRow NewServer(Company company, string clientId, string secret)
        {
            using (var db = new LorvirenDb())
            {
                // Authorize and token URLs are the address with the path appended directly;
                // refresh uses the token URL.
                var server = db.SupportServers.Add(new SupportServerRow { CompanyId = company.Id, Name = "Support", HostUrl = Address, AuthClientId = clientId, AuthClientSecret = secret, AuthCodeUrl = Address + "authorize", AuthTokenUrl = Address + "token", AuthRefreshUrl = Address + "token" });
                db.SaveChanges();
                return server;
            }
        }

        [Fact]
        public void ExternalUserGetsTokensAndALocalUser()
        {
            var company = Accounts.NewCompany();
            var clientId = Accounts.Unique("client");
            NewServer(company, clientId, "client-secret");
            var externalKey = Accounts.Unique("ext");
            // 3600 is the lifetime the endpoint reports, seen below as ExpiresIn and in the stored
            // expiry.
            using (var endpoint = new TokenEndpoint(Address, clientId, "client-secret", 3600))
            {
                var server = SupportServerManager.GetServer(Address, company.Id);
                Assert.Equal(server.Id, SupportServerManager.GetServer(server.Id).Id);

                var login = CredentialsManager.RequestLoginAccessToken(server, endpoint.IssueCode(externalKey));
                Assert.Equal(new object[] { externalKey, "Bearer", 3600 }, new object[] { login.AuthKey, login.TokenType, login.ExpiresIn });
                // No local user has the external key until ToLocalUser runs.
                Assert.Null(UserManager.GetUserByAuthKey(company.Id, externalKey));
                var sync = UserManager.CreateUserSync(server, externalKey, login.AccessToken);
                Assert.Equal(externalKey, CredentialsManager.GetAuthSyncLink(sync.State).Credentials.AuthKey);
                var username = Accounts.Unique("external") + "@acc.localhost";
                // ToLocalUser consumes the sync state: the user is created in the server's company
                // and the sync link is gone afterwards.
                var local = UserManager.ToLocalUser(sync.State, new ImportUser { Username = username, DisplayName = "External" });
                Assert.Equal(company.Id, local.CompanyId);
                Assert.Equal(local.Id, UserManager.GetUserByAuthKey(company.Id, externalKey).Id);
                Assert.Null(CredentialsManager.GetAuthSyncLink(sync.State));
                // A second sync whose import reuses the taken username yields null instead of a
                // user.
                Assert.Null(UserManager.ToLocalUser(UserManager.CreateUserSync(server, Accounts.Unique("ext"), "t").State, new ImportUser { Username = username }));

                var linking = Accounts.NewUser(company);
                var credentials = CredentialsManager.CreateUserAuth(server, linking.Id);
                // credentials is passed by ref and comes back holding the tokens, so its
                // AccessToken can be compared with the refreshed one below.
                CredentialsManager.RequestAccessToken(ref credentials, endpoint.IssueCode(Accounts.Unique("ext")));
                var stored = CredentialsManager.GetUserAuth(server, linking.Id);
                Assert.StartsWith("Bearer ", stored.AccessToken);
                Assert.NotNull(stored.RefreshToken);
                // The window allows up to 100 seconds between the request and this check.
                Assert.InRange(stored.AccessExpiry.Value, DateTime.UtcNow.AddSeconds(3500), DateTime.UtcNow.AddSeconds(3601));
                CredentialsManager.RefreshAccessToken(ref stored);
                var refreshed = CredentialsManager.GetUserCreds(stored.Id);
                Assert.StartsWith("Bearer ", refreshed.AccessToken);
                Assert.NotEqual(credentials.AccessToken, refreshed.AccessToken);
                // Refreshing swaps the access token but keeps the refresh token.
                Assert.Equal(credentials.RefreshToken, refreshed.RefreshToken);

                var link = CredentialsManager.CreateAuthSyncLink(refreshed);
                Assert.Equal(refreshed.Id, CredentialsManager.GetAuthSyncLink(link.State).CredentialsId);
                CredentialsManager.DeleteAuthSyncLink(link.State);
                Assert.Null(CredentialsManager.GetAuthSyncLink(link.State));
            }
        }

        [Fact]
        public void RefusedCodesClientsAndRefreshTokensLeaveNoTokens()
        {
            var company = Accounts.NewCompany();
            var clientId = Accounts.Unique("client");
            var server = NewServer(company, clientId, "client-secret");
            var user = Accounts.NewUser(company);
            using (var endpoint = new TokenEndpoint(Address, clientId, "client-secret", 600))
            {
                var credentials = CredentialsManager.CreateUserAuth(server, user.Id);
                var code = endpoint.IssueCode("ext-user");
                CredentialsManager.RequestAccessToken(ref credentials, code);
                Assert.NotNull(CredentialsManager.GetUserCreds(credentials.Id).AccessToken);
                // Reusing a code is refused, and the refusal clears the stored access token and
                // expiry instead of keeping the earlier ones.
                CredentialsManager.RequestAccessToken(ref credentials, code);
                var used = CredentialsManager.GetUserCreds(credentials.Id);
                Assert.Null(used.AccessToken);
                Assert.Null(used.AccessExpiry);

                // A refresh token the endpoint never issued is refused, and both tokens are wiped.
                credentials.RefreshToken = "revoked";
                CredentialsManager.RefreshAccessToken(ref credentials);
                var revoked = CredentialsManager.GetUserCreds(credentials.Id);
                Assert.Equal(new string[] { null, null }, new[] { revoked.AccessToken, revoked.RefreshToken });

                // The secret is changed only on the in-memory row and never saved, so the refusal
                // shows the request uses the secret of the object passed in.
                server.AuthClientSecret = "wrong-secret";
                Assert.Null(CredentialsManager.RequestLoginAccessToken(server, endpoint.IssueCode("ext-user")));
            }
        }
    }
}
