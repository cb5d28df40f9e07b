// Stand-in for a company's support server, the external sign-in host a SupportServer row points at (its AuthTokenUrl
// and AuthRefreshUrl): a small OAuth token endpoint on an HttpListener at the address it is given (a setting, never
// fixed here). It answers the requests CredentialsManager makes: a form POST with client_id and client_secret, and
// grant_type "authorization_code" (a one-time code this server issued, see IssueCode) or "refresh_token" (a refresh
// token it handed out). It answers access_token, token_type, expires_in, refresh_token (code grant only) and user (the
// external user's key), as JSON when the request accepts application/json, else form-encoded; a wrong client gets 401,
// an unknown or used code or refresh token 400, each with an "error".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace SupportServer
{
    public sealed class TokenEndpoint : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string clientId;
        private readonly string clientSecret;
        private readonly int expiresIn;
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();

        /// <param name="prefix">The HttpListener prefix to serve, e.g. "http://host:port/path/".</param>
        public TokenEndpoint(string prefix, string clientId, string clientSecret, int expiresIn)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.expiresIn = expiresIn;
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        /// <summary>The sign-in step at the server: the user signs in and the browser carries this one-time code back.</summary>
        public string IssueCode(string user)
        {
            lock (codes)
            {
                var code = NewToken();
                codes[code] = user;
                return code;
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException || e is InvalidOperationException)
            {
                return;
            }
            using (context.Response)
            {
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            var json = (context.Request.Headers["Accept"] ?? "").Contains("application/json");

            if (context.Request.HttpMethod != "POST")
            {
                Reply(context, 405, json, Error("invalid_request", "POST only"));
                return;
            }
            if (form["client_id"] != clientId || form["client_secret"] != clientSecret)
            {
                Reply(context, 401, json, Error("invalid_client", "unknown client"));
                return;
            }
            string user;
            lock (codes)
            {
                switch (form["grant_type"])
                {
                    case "authorization_code":
                        var code = form["code"] ?? "";
                        if (!codes.TryGetValue(code, out user))
                        {
                            Reply(context, 400, json, Error("invalid_grant", "unknown or used code"));
                            return;
                        }
                        codes.Remove(code);
                        var refresh = NewToken();
                        refreshTokens[refresh] = user;
                        var answer = Token(user);
                        answer["refresh_token"] = refresh;
                        Reply(context, 200, json, answer);
                        return;
                    case "refresh_token":
                        if (!refreshTokens.TryGetValue(form["refresh_token"] ?? "", out user))
                        {
                            Reply(context, 400, json, Error("invalid_grant", "unknown refresh token"));
                            return;
                        }
                        Reply(context, 200, json, Token(user));
                        return;
                    default:
                        Reply(context, 400, json, Error("unsupported_grant_type", "grant_type " + form["grant_type"]));
                        return;
                }
            }
        }

        private Dictionary<string, object> Token(string user)
        {
            return new Dictionary<string, object>
            {
                { "access_token", NewToken() }, { "token_type", "Bearer" }, { "expires_in", expiresIn }, { "user", user }
            };
        }

        private static Dictionary<string, object> Error(string error, string message)
        {
            return new Dictionary<string, object> { { "error", error }, { "error_message", message } };
        }

        private static void Reply(HttpListenerContext context, int status, bool json, Dictionary<string, object> fields)
        {
            var text = json
                ? JsonConvert.SerializeObject(fields)
                : string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(Convert.ToString(f.Value))));
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = json ? "application/json" : "application/x-www-form-urlencoded";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
