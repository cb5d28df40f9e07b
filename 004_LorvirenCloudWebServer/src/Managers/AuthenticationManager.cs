/*
 * Resolves, stores and clears the signed-in user for web requests through a forms-authentication
 * cookie whose ticket carries the user's MWIdentity serialized as JSON. Signing in builds an
 * MWIdentity from a User, encrypts it into a ticket cookie, and at once runs
 * ProcessAuthenticationCookie so the same request sees the new principal. Signing out writes an
 * expired cookie and processes a null cookie, which falls back to an anonymous identity.
 * ProcessAuthenticationCookie picks the request's context company from the X-Lorviren-Company
 * header and stores the principal on the thread, and on the request when authenticated; the
 * GetCurrentIdentity overloads and CurrentIdentity read it back later. Overloads for HttpContext,
 * HttpListenerContext and WebSync contexts funnel into the HttpContextBase versions or the thread
 * principal.
 */
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.I18n;
using Lorviren.Cloud.Web.Server.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class AuthenticationManager
    {
        /// <summary>
        /// Reads from the ASP.NET request when one exists, otherwise from the thread principal, so
        /// it also works on threads where HttpContext.Current is null.
        /// </summary>
        public static MWIdentity CurrentIdentity
        {
            get
            {
                if (System.Web.HttpContext.Current == null)
                {
                    return GetCurrentIdentity();
                }
                else
                {
                    return GetCurrentIdentity(System.Web.HttpContext.Current);
                }
            }
        }

        public static MWIdentity GetMWIdentity(User user, bool authenticated)
        {
            // A user id of 0 is the marker this class uses for an anonymous identity, so a User
            // without a stored id is refused rather than turned into an identity that looks signed
            // in. The error text is translated using the caller's current identity.
            if (user.Id == 0)
            {
                throw new System.Exception(i18n.TranslatedString("lorviren_cloud_exception_invalid_username", AuthenticationManager.CurrentIdentity));
            }

            // These values, culture details included, are captured once here and travel inside the
            // serialized ticket, so later changes to the User row are not seen until a new ticket
            // is issued.
            return new MWIdentity()
            {
                UserID = user.Id,
                IsAdmin = user.IsAdmin,
                IsSuperAdmin = user.IsSuperAdmin,
                CompanyID = user.CompanyId,
                Name = user.Username,
                DisplayName = user.DisplayName,
                IsAuthenticated = authenticated,
                CultureName = user.Language,
                CultureInfoDetail = UserManager.GetUserCulture(user)
            };
        }

        public static void StoreUserPrincipal(GenericPrincipal userPrincipal, System.Web.HttpContext context)
        {
            AuthenticationManager.StoreUserPrincipal(userPrincipal, new HttpContextWrapper(context));
        }

        public static void StoreUserPrincipal(GenericPrincipal userPrincipal, System.Web.HttpContextBase context)
        {
            // Only an authenticated principal replaces the request's User; an anonymous one is
            // still set on the thread below, so thread and request can disagree for anonymous
            // principals.
            if (userPrincipal.Identity.IsAuthenticated)
            {
                if (context != null)
                {
                    context.User = userPrincipal;
                }
            }

            Thread.CurrentPrincipal = userPrincipal;
        }

        public static void StoreUserPrincipal(GenericPrincipal userPrincipal, System.Net.HttpListenerContext context)
        {
            // A listener context has no user slot, so only the thread principal is set.
            Thread.CurrentPrincipal = userPrincipal;
        }

        public static MWIdentity GetCurrentIdentity(FM.WebSync.Server.WebSyncContext context)
        {
            // WebSync requests wrap the underlying ASP.NET context; a missing or non-ASP.NET
            // context yields a fresh anonymous identity without touching thread or request state.
            if (context != null && context.OriginalContext is System.Web.HttpContextBase)
                return GetCurrentIdentity((System.Web.HttpContextBase)context.OriginalContext);

            return new MWIdentity()
            {
                UserID = 0,
                CompanyID = 0,
                IsAuthenticated = false
            };
        }

        public static MWIdentity GetCurrentIdentity()
        {
            // A missing thread principal passes null, which SetupIdentity replaces with an
            // anonymous identity.
            return AuthenticationManager.SetupIdentity(Thread.CurrentPrincipal?.Identity);
        }

        public static MWIdentity GetCurrentIdentity(System.Web.HttpContext httpContext)
        {
            return AuthenticationManager.GetCurrentIdentity(new HttpContextWrapper(httpContext));
        }

        public static MWIdentity GetCurrentIdentity(System.Web.HttpContextBase httpContextBase)
        {
            if (httpContextBase == null)
            {
                return AuthenticationManager.GetCurrentIdentity(); // If no context is provided, we'll try to resolve the current identity
            }
            else
            {
                IIdentity currentIdentity = null;
                if (httpContextBase.User == null)
                {
                    // Seeding an anonymous MWIdentity keeps the Identity read below non-null;
                    // since it is an MWIdentity, the cookie branch is then skipped.
                    httpContextBase.User = new GenericPrincipal(new MWIdentity()
                    {
                        UserID = 0,
                        IsAuthenticated = false
                    }, new string[0]);
                }

                currentIdentity = httpContextBase.User.Identity;
                // Only a User set outside this class reaches this branch;
                // ProcessAuthenticationCookie rebuilds the identity from the forms cookie and also
                // stores the rebuilt principal.
                if (!(currentIdentity is MWIdentity))
                {
                    // In the event our identity is not of type MWIdentity, we need to parse it's an MWIdentity
                    GenericPrincipal loggingInUserProcessed = AuthenticationManager.ProcessAuthenticationCookie(httpContextBase.Request.Cookies[FormsAuthentication.FormsCookieName], httpContextBase);
                    currentIdentity = loggingInUserProcessed.Identity;
                }

                return AuthenticationManager.SetupIdentity(currentIdentity);
            }
        }

        /// <summary>
        /// Ensures the returned identity has its Host loaded. With no identity, an anonymous one
        /// tied to the default company and host 0 is created and installed as the thread principal,
        /// so later calls reuse it. An identity of any other type comes back as null through the
        /// final as-cast.
        /// </summary>
        private static MWIdentity SetupIdentity(IIdentity identity)
        {
            if (identity == null)
            {
                identity = new MWIdentity()
                {
                    UserID = 0,
                    CompanyID = 0,
                    Name = "Unauthenticated",
                    IsAuthenticated = false,
                    ContextCompanyId = CompanyManager.GetDefaultCompany().Id,
                    HostId = 0
                };

                Thread.CurrentPrincipal = new GenericPrincipal(identity, new string[0]);
            }

            if (identity is MWIdentity mwidentity)
            {
                if (mwidentity.Host == null)
                {
                    // A host that is found stays on the object, so later calls skip this lookup.
                    mwidentity.Host = HostManager.HostById(mwidentity.HostId);
                }
            }

            return identity as MWIdentity;
        }

        public static bool ValidateIdentity(MWIdentity identity)
        {
            // Anonymous identities always pass; any other identity passes only if its UserID still
            // exists in the Users table, so a deleted user's cookie fails. Other fields such as
            // IsAdmin are not compared with the database.
            if (identity.UserID == 0 && identity.IsAuthenticated == false)
            {
                return true;
            }
            else
            {
                using (var db = new LorvirenDb())
                {
                    var user = db.Users.Include("Company")
                            .Include("Affiliations")
                            .Where(u => u.Id == identity.UserID)
                            .FirstOrDefault();

                    return user != null;
                }
            }
        }

        public static void RemoveAuthTicket(System.Web.HttpContextBase context)
        {
            // clear the cookie
            HttpCookie logoutCookie = new HttpCookie(FormsAuthentication.FormsCookieName, "Logout")
            {
                Domain = FormsAuthentication.CookieDomain,
                Expires = new System.DateTime(1988, 1, 1)
            };
            // With no configured cookie domain, the cookie is expired for the domain setAuthTicket
            // derives from the host.
            if (string.IsNullOrEmpty(logoutCookie.Domain))
            {
                // Uses the same derivation as setAuthTicket so the expiring cookie matches the
                // domain the ticket cookie was written with; a null result leaves the domain
                // unset.
                logoutCookie.Domain = HostCookieDomain(context.Request.Url);
            }

            // Clear drops every cookie already queued on this response, not just the auth cookie,
            // before the expired one is added.
            context.Response.Cookies.Clear();
            context.Response.SetCookie(logoutCookie);

            // A null cookie skips decryption and yields the anonymous identity with the default
            // company, which becomes the thread principal for the rest of this request.
            AuthenticationManager.ProcessAuthenticationCookie(null, context);
        }

        /// <summary>
        /// The cookie domain for a host when none is configured: the first host label is dropped,
        /// e.g. "portal.example.com" gives "example.com". A host of one or two labels such as
        /// "localhost" or "example.com", or an IP address, gives null (no domain), since browsers
        /// reject a top-level domain or a part of an address as the domain attribute.
        /// </summary>
        public static string HostCookieDomain(Uri url)
        {
            // Example: "a.b.example.com" splits into four labels and gives "b.example.com"; only
            // the first label is ever dropped.
            List<string> hostSegments = url.Host.Split('.').ToList();
            return hostSegments.Count > 2 && url.HostNameType == UriHostNameType.Dns ? string.Join(".", hostSegments.Skip(1)) : null;
        }

        public static void SetAuthTicket(User user, System.Web.HttpContextBase context)
        {
            // GetMWIdentity throws for a user whose Id is 0, before any cookie is written.
            MWIdentity identity = AuthenticationManager.GetMWIdentity(user, true);
            AuthenticationManager.setAuthTicket(identity, context);
        }

        public static void setAuthTicket(MWIdentity identity, System.Web.HttpContextBase context)
        {
            FormsAuthenticationTicket authTicket;
            // An authenticated ticket lives for the configured forms timeout and carries the whole
            // identity as JSON; an anonymous ticket is issued already ten days expired with empty
            // data, so reading it back yields no identity.
            if (identity.IsAuthenticated)
            {
                authTicket = new FormsAuthenticationTicket(
                        1, // version
                        identity.Name,
                        DateTime.UtcNow,
                        DateTime.UtcNow.AddMinutes(FormsAuthentication.Timeout.TotalMinutes),
                        true, // Persistent
                        JsonConvert.SerializeObject(identity));
            }
            else
            {
                authTicket = new FormsAuthenticationTicket(
                        1, // version
                        "unauthenticated",
                        DateTime.UtcNow,
                        DateTime.UtcNow.AddDays(-10),
                        true, // Persistent
                        "");
            }

            // Encrypt the ticket.
            var cookieValue = FormsAuthentication.Encrypt(authTicket);

            var cookie = new HttpCookie(FormsAuthentication.FormsCookieName, cookieValue);
            // The browser keeps the cookie indefinitely; the real lifetime is the ticket's own
            // expiry, which GetIdentityFromCookie checks.
            cookie.Expires = DateTime.MaxValue;
            if (!string.IsNullOrEmpty(FormsAuthentication.CookieDomain))
            {
                // Domain specified in Web.Config
                cookie.Domain = FormsAuthentication.CookieDomain;
            }
            else
            {
                // With no configured cookie domain, the cookie covers the host's sibling subdomains
                // (HostCookieDomain).
                var domain = HostCookieDomain(context.Request.Url);
                // With no derived domain, localhost gets an explicit empty domain while other
                // hosts, such as two-label names and IP addresses, leave the domain as it was.
                if(domain != null)
                {
                    cookie.Domain = domain;
                }
                else if (context.Request.Url.Host == "localhost")
                {
                    cookie.Domain = "";
                }
            }

            context.Response.SetCookie(cookie);

            // Processing the cookie just written makes the new identity current for the rest of
            // this request, because the incoming request still carries the old cookie.
            AuthenticationManager.ProcessAuthenticationCookie(cookie, context);
        }

        /// <summary>
        /// Builds a raw Set-Cookie header value by hand: name=value, an expiry, the domain when
        /// present, the path defaulting to "/", and the secure and HttpOnly flags when set.
        /// </summary>
        private static string AuthSetCookieHeader(HttpCookie cookie)
        {
            string text = string.Format("{0}={1}", cookie.Name, cookie.Value);
            text += string.Format("; expires={0}", cookie.Expires.ToUniversalTime().ToString("ddd, dd-MM-yyyy hh:mm:ss GMT"));
            if (!string.IsNullOrWhiteSpace(cookie.Domain))
                text += string.Format("; domain={0}", cookie.Domain);
            text += string.Format("; path={0}", string.IsNullOrWhiteSpace(cookie.Path) ? "/" : cookie.Path);
            if (cookie.Secure)
                text += "; secure";
            if (cookie.HttpOnly)
                text += "; HttpOnly";
            return text;
        }

        public static void SetAuthTicket(User user, System.Web.HttpContext context)
        {
            AuthenticationManager.SetAuthTicket(user, new HttpContextWrapper(context));
        }

        /// <summary>
        /// Returns null rather than throwing for a missing cookie, a value that fails to decrypt,
        /// an expired ticket, or user data that does not deserialize to an MWIdentity.
        /// </summary>
        public static MWIdentity GetIdentityFromCookie(HttpCookie authCookie)
        {
            //decrypt the cookie, check for expiry, then
            // set the user's current principal object
            FormsAuthenticationTicket authenticationTicket = null;
            try
            {
                if (authCookie != null)
                {
                    authenticationTicket = FormsAuthentication.Decrypt(authCookie.Value);
                }
            }
            catch
            {
            }

            if (authenticationTicket != null && authenticationTicket.Expired == false)
            {
                try
                {
                    var loginInfo = JsonConvert.DeserializeObject<MWIdentity>(authenticationTicket.UserData);
                    // Forced to true because only an unexpired, decryptable ticket gets this far,
                    // whatever the stored JSON says.
                    loginInfo.IsAuthenticated = true;
                    return loginInfo;
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Turns the forms cookie into the request's principal: the cookie's authenticated
        /// identity, otherwise an anonymous one on the default company. It then sets
        /// ContextCompanyId, the company the request acts in, which may differ from the user's own
        /// CompanyID.
        /// </summary>
        public static GenericPrincipal ProcessAuthenticationCookie(HttpCookie authCookie, System.Web.HttpContextBase context)
        {
            MWIdentity identity = null;
            if (authCookie != null)
            {
                identity = AuthenticationManager.GetIdentityFromCookie(authCookie);
            }

            if (identity == null || identity.IsAuthenticated == false)
            {
                identity = new MWIdentity()
                {
                    UserID = 0,
                    CompanyID = CompanyManager.GetDefaultCompany().Id,
                    Name = "Unauthenticated",
                    IsAuthenticated = false
                };
            }

            // GetValues gives null when the header is absent, which leaves the identity's own
            // company as context.
            var companyHeaderValues = context.Request.Headers.GetValues("X-Lorviren-Company");
            
            // Default to the authenticated company id
            int companyId = identity.CompanyID;

            // Example: a header mapped to company 7 makes 7 the context even for a user of company
            // 3; an unmapped value keeps 3. The default-company fallback applies only when
            // CompanyID is 0, since anonymous identities built above already carry the default
            // company's id.
            if (companyHeaderValues != null && companyHeaderValues.Length > 0)
            {
                // Check for current company control by subdomain
                var portalSubdomain = Array.Find(companyHeaderValues, e => !String.IsNullOrWhiteSpace(e));
                var companyIdForSubdomain = ConfigManager.Instance.CompanyIdForSubdomain(portalSubdomain);
                if (companyIdForSubdomain > 0)
                {
                    // If this is the subdomain portal, it dictates the company
                    companyId = companyIdForSubdomain;
                }
                else if (companyId == 0)
                {
                    // if this the default portal and the user isn't logged in, load with default company
                    companyId = CompanyManager.GetDefaultCompany().Id;
                }
            }

            identity.ContextCompanyId = companyId;

            // set the current principal so the app views and services know the current user
            GenericPrincipal principal = new GenericPrincipal(identity, new string[0]);

            // For an anonymous principal this sets only the thread principal and leaves the
            // request's User unchanged.
            AuthenticationManager.StoreUserPrincipal(principal, context);

            return principal;
        }

        public static GenericPrincipal ProcessAuthenticationCookie(HttpCookie authCookie, System.Web.HttpContext context)
        {
            return AuthenticationManager.ProcessAuthenticationCookie(authCookie, new HttpContextWrapper(context));
        }

        /// <summary>
        /// The listener variant has no company header handling: it never sets ContextCompanyId, and
        /// its anonymous identity sets only a name and the unauthenticated flag.
        /// </summary>
        public static GenericPrincipal ProcessAuthenticationCookie(HttpCookie authCookie, System.Net.HttpListenerContext context)
        {
            MWIdentity identity = null;
            if (authCookie != null)
            {
                identity = AuthenticationManager.GetIdentityFromCookie(authCookie);
            }

            if (identity != null && identity.IsAuthenticated == true)
            {
                // set the current principal so the app views and services know the current user
                GenericPrincipal principal = new GenericPrincipal(identity, new string[0]);

                AuthenticationManager.StoreUserPrincipal(principal, context);
                return principal;
            }
            else
            {
                GenericPrincipal principal = new GenericPrincipal(new MWIdentity()
                {
                    Name = "Unauthenticated",
                    IsAuthenticated = false
                }, new string[0]);

                AuthenticationManager.StoreUserPrincipal(principal, context);
                return principal;
            }
        }
    }
}
