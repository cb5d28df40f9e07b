/*
 * Stores and renews per-user OAuth credentials for support servers, and keeps short-lived state
 * records for authorization links. Lookups and creation use the database context and load User and
 * Server with each Credentials row. The token methods post form data to the server's token or
 * refresh URL. They read the reply through Parse, as JSON or as form data, and write the results
 * back through UpdateAuthTokens. AuthSync records are created with a random state string, later
 * looked up by that string and deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Web.Server.Managers {
    public class CredentialsManager {
        /// <summary>
        /// Opens a fresh context per call; the two Include calls load User and Server eagerly so
        /// both are filled in after the context is disposed. Returns null when the user has no row
        /// for that server.
        /// </summary>
        public static Credentials GetUserAuth(SupportServer server, int userId) {
            using (var lorvirenDb = new LorvirenDb()) {
                return lorvirenDb.Credentials.Include( ra => ra.User ).Include( ra => ra.Server ).Where( ra => ra.User.Id == userId && ra.Server.Id == server.Id ).FirstOrDefault();
            }
        }
        /// <summary>
        /// Same lookup as the overload above, keyed by the identity's UserID.
        /// </summary>
        public static Credentials GetUserAuth(SupportServer server, MWIdentity identity) {
            using (var lorvirenDb = new LorvirenDb()) {
                return lorvirenDb.Credentials.Include( ra => ra.User ).Include( ra => ra.Server ).Where( ra => ra.User.Id == identity.UserID && ra.Server.Id == server.Id ).FirstOrDefault();
            }
        }
        /// <summary>
        /// Looks up by the credentials' own Id rather than by user and server, and returns null if
        /// none matches.
        /// </summary>
        public static Credentials GetUserCreds(int id) {
            using (var lorvirenDb = new LorvirenDb()) {
                return lorvirenDb.Credentials.Include( ra => ra.User ).Include( ra => ra.Server ).Where( ra => ra.Id == id ).FirstOrDefault();
            }
        }
        public static Credentials CreateUserAuth(SupportServer server, int userId) {
            using (var lorvirenDb = new LorvirenDb()) {
                // Only the foreign keys are set, so the new row starts with no tokens or expiry.
                var newAuth = new Credentials() {
                    ServerId = server.Id,
                    UserId = userId,
                };
                lorvirenDb.Credentials.Add( newAuth );
                lorvirenDb.SaveChanges();
                // Navigation properties are attached after SaveChanges so the returned object
                // looks like a GetUserAuth result, and RefreshAccessToken can read Server straight
                // away.
                newAuth.Server = server;
                newAuth.User = UserManager.GetUser(userId);
                return newAuth;
            }
        }
        public static void RefreshAccessToken(ref Credentials auth) {
            // Without a refresh token or a refresh URL there is nothing to send, so the method
            // returns before any request or database write.
            if (auth.RefreshToken == null || auth.Server.AuthRefreshUrl == null)
                return;
            using var client = new HttpClient();
            var content = new FormUrlEncodedContent(
                new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>("refresh_token", auth.RefreshToken),
                    new KeyValuePair<string, string>("client_id", auth.Server.AuthClientId),
                    new KeyValuePair<string, string>("client_secret", auth.Server.AuthClientSecret),
                    new KeyValuePair<string, string>("grant_type", "refresh_token"),
                }
            );
            // .Result blocks the calling thread until the response arrives.
            using var httpResp = client.PostAsync(auth.Server.AuthRefreshUrl, content).Result;
            if (httpResp.StatusCode == HttpStatusCode.OK) {
                var responseContent = httpResp.Content.ReadAsStringAsync().Result;
                var tokenResponse = Parse(responseContent);
                // The stored token includes its type: token_type Bearer and access_token abc give
                // "Bearer abc". ExpiresIn 3600 sets the expiry one hour after the current UTC
                // time, and a missing value leaves it null.
                auth.AccessToken = tokenResponse.TokenType + " " + tokenResponse.AccessToken;
                auth.AccessExpiry = tokenResponse.ExpiresIn == null ? (DateTime?) null : DateTime.UtcNow.AddSeconds(tokenResponse.ExpiresIn.Value);
            }
            else if (httpResp.StatusCode == HttpStatusCode.BadRequest || httpResp.StatusCode == HttpStatusCode.Unauthorized) {
                //Error - Refresh token is broken
                auth.AccessToken = null;
                // A 400 or 401 clears all three fields; any other non-200 status leaves them as
                // they were.
                auth.RefreshToken = null;
                auth.AccessExpiry = null;
            }
            // Runs for every status that got past the early return, so the row always receives the
            // current in-memory token fields.
            UpdateAuthTokens( auth );
        }
        public static void RequestAccessToken(ref Credentials auth, string authCode) {
            using var client = new HttpClient();
            var uriBuild = new UriBuilder(auth.Server.AuthTokenUrl);
            // Port -1 makes UriBuilder leave the port out of the URL string, so a default port
            // such as 443 is not written as ":443".
            if (uriBuild.Uri.IsDefaultPort)
                uriBuild.Port = -1;
            var method = new HttpMethod( "POST" );
            using var message = new HttpRequestMessage(method, uriBuild.ToString());
            message.Headers.Add( "Accept", "application/json, */*" );
            // Unlike RequestLoginAccessToken, this request also sends access_type=offline.
            message.Content = new FormUrlEncodedContent(
                new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>("code", authCode),
                    new KeyValuePair<string, string>("client_id", auth.Server.AuthClientId),
                    new KeyValuePair<string, string>("client_secret", auth.Server.AuthClientSecret),
                    new KeyValuePair<string, string>("grant_type", "authorization_code"),
                    new KeyValuePair<string, string>("access_type", "offline")
                }
            );
            using var httpResp = client.SendAsync( message ).Result;
            if (httpResp.StatusCode == HttpStatusCode.OK) {
                var responseContent = httpResp.Content.ReadAsStringAsync().Result;
                var tokenResponse = Parse(responseContent);
                auth.AccessToken = tokenResponse.TokenType + " " + tokenResponse.AccessToken;
                // The refresh token is replaced with whatever the reply holds, which may be null.
                auth.RefreshToken = tokenResponse.RefreshToken;
                auth.AccessExpiry = tokenResponse.ExpiresIn == null ? (DateTime?) null : DateTime.UtcNow.AddSeconds( tokenResponse.ExpiresIn.Value );
            }
            else if (httpResp.StatusCode == HttpStatusCode.BadRequest || httpResp.StatusCode == HttpStatusCode.Unauthorized) {
                //Error
                auth.AccessToken = null;
                // On 400 or 401 the access token and expiry are cleared, but the refresh token is
                // kept.
                auth.AccessExpiry = null;
            }
            UpdateAuthTokens( auth );
        }
        /// <summary>
        /// Exchanges a code for tokens without touching the database; returns the parsed reply on
        /// 200 and null for any other status.
        /// </summary>
        public static TokenResponse RequestLoginAccessToken(SupportServer server, string authCode) {
            using var client = new HttpClient();
            var uriBuild = new UriBuilder(server.AuthTokenUrl);
            if (uriBuild.Uri.IsDefaultPort)
                uriBuild.Port = -1;
            var method = new HttpMethod( "POST" );
            using var message = new HttpRequestMessage(method, uriBuild.ToString());
            message.Headers.Add( "Accept", "application/json, */*" );
            message.Content = new FormUrlEncodedContent(
                new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>("code", authCode),
                    new KeyValuePair<string, string>("client_id", server.AuthClientId),
                    new KeyValuePair<string, string>("client_secret", server.AuthClientSecret),
                    new KeyValuePair<string, string>("grant_type", "authorization_code"),
                }
            );
            using var httpResp = client.SendAsync( message ).Result;
            if (httpResp.StatusCode == HttpStatusCode.OK) {
                var responseContent = httpResp.Content.ReadAsStringAsync().Result;
                return Parse(responseContent);
            }
            return null;
        }
        /// <summary>
        /// Loads the row by Id in a new context and copies only the three token fields, so other
        /// changes made to auth are not saved; auth.Id must match an existing row.
        /// </summary>
        private static void UpdateAuthTokens(Credentials auth) {
            using (var lorvirenDb = new LorvirenDb()) {
                var dbCred = lorvirenDb.Credentials.Where( sess => sess.Id == auth.Id ).FirstOrDefault();
                dbCred.AccessExpiry = auth.AccessExpiry;
                dbCred.AccessToken = auth.AccessToken;
                dbCred.RefreshToken = auth.RefreshToken;
                lorvirenDb.SaveChanges();
            }
        }
        /// <summary>
        /// Saves a link that ties a random state string to the given credentials.
        /// </summary>
        public static AuthSync CreateAuthSyncLink(Credentials auth) {
            var retSession = new AuthSync() {
                CredentialsId = auth.Id,
                State = CreateStateToken(),
            };
            using (var lorvirenDb = new LorvirenDb()) {
                lorvirenDb.AuthSyncs.Add( retSession );
                lorvirenDb.SaveChanges();
            }
            // Credentials is assigned only after SaveChanges, so Add does not treat the existing
            // credentials as part of the new graph to insert.
            retSession.Credentials = auth;
            return retSession;
        }
        /// <summary>
        /// Variant that carries only a state string, with no credentials attached.
        /// </summary>
        public static AuthSync CreateAuthSyncLink() {
            var retSession = new AuthSync() {
                State = CreateStateToken(),
            };
            using (var lorvirenDb = new LorvirenDb()) {
                lorvirenDb.AuthSyncs.Add( retSession );
                lorvirenDb.SaveChanges();
            }
            return retSession;
        }
        private static string CreateStateToken() {
            // 16 random bytes from the cryptographic RNG become 32 lowercase hex characters;
            // BitConverter writes byte pairs joined by dashes, which are removed before
            // lowercasing.
            var bytes = new byte[16];
            using (var rng = new RNGCryptoServiceProvider()) {
                rng.GetBytes( bytes );
            }
            return BitConverter.ToString( bytes ).Replace( "-", "" ).ToLowerInvariant();
        }
        public static AuthSync GetAuthSyncLink(string sessionState) {
            using (var lorvirenDb = new LorvirenDb()) {
                // Loads Credentials with its Server and its User's Company so callers can use them
                // after disposal; returns null if no link has this state.
                return lorvirenDb.AuthSyncs.Include( sess => sess.Credentials.Server ).Include( sess => sess.Credentials.User.Company ).Where( sess => sess.State == sessionState ).FirstOrDefault();
            }
        }
        public static void DeleteAuthSyncLink(string sessionState) {
            using (var lorvirenDb = new LorvirenDb()) {
                // Deleting a state that does not exist does nothing.
                var session = lorvirenDb.AuthSyncs.Where( sess => sess.State == sessionState ).FirstOrDefault();
                if (session != null) {
                    lorvirenDb.AuthSyncs.Remove( session );
                    lorvirenDb.SaveChanges();
                }
            }
        }
        private static TokenResponse Parse(string data) {
            // Tries JSON first; on a JsonException the body is read as form-encoded key=value
            // pairs instead.
            try {
                return JsonConvert.DeserializeObject<TokenResponse>( data );
            }
            catch (JsonException) {
                var formData = HttpUtility.ParseQueryString(data);
                // The form field named user maps to AuthKey.
                TokenResponse ret = new TokenResponse() {
                    AccessToken = formData.Get("access_token"),
                    Error = formData.Get("error"),
                    ErrorMessage = formData.Get("error_message"),
                    RefreshToken = formData.Get("refresh_token"),
                    TokenType = formData.Get("token_type"),
                    AuthKey = formData.Get("user"),
                };
                int expiresIn;
                // A missing or non-numeric expires_in gives a null ExpiresIn rather than an error.
                ret.ExpiresIn = int.TryParse( formData.Get("expires_in"), out expiresIn ) ? expiresIn : (int?) null;
                return ret;
            }
        }
    }
}
