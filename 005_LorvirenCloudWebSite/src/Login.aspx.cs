/*
 * Serves the login page. Before the page runs, a company found by the first host label that has a
 * primary auth source is handled first. It gets a cookie naming its subdomain and is redirected to
 * the external-login endpoint on the matching API host. Otherwise a POST is redirected to the
 * Redirect target or Default.aspx on the same host, scheme and port. A GET instead overwrites the
 * forms cookie with an expired one.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using Lorviren.Cloud.Models;
    using Lorviren.Cloud.Web.Server.Managers;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    public partial class Login : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            // The first host label is taken as the subdomain, e.g. team.example.com gives team; a
            // host without dots is its own first label.
            var urlParts = Request.Url.Host.Split('.');
            var company = CompanyManager.GetCompanyBySubdomain(urlParts[0]);
            if (company != null && company.PrimaryAuthSourceId != null)
            {
                //Redirect to the external auth source for login.

                //Set cookie.
                var subdomain = urlParts[0];
                // Replacing that label builds the API host, e.g. team.example.com becomes
                // beta-api.example.com.
                urlParts[0] = "beta-api";
                var apiHost = String.Join(".", urlParts);
                var url = Request.Url.Scheme + "://" + apiHost + "/rest.ashx/oauth/externallogin";

                var companyCookie = new HttpCookie("X-Lorviren-Company", subdomain);
                // The cookie domain drops the first label (example.com in that case) so the API
                // host can read the cookie.
                companyCookie.Domain = String.Join(".", urlParts, 1, urlParts.Length - 1);
                companyCookie.Path = "/";
                Response.Cookies.Add(companyCookie);
                // endResponse true ends the request here, so Page_Load never runs for these
                // companies.
                Response.Redirect(url, true);
            }
        }

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            this.js.Text = Utilities.GetUIConfig();
            string themeSrc = Utilities.GetTheme();
            ThemeLink.Attributes.Add("href", themeSrc);

            // determine if this is being submitted
            if (Request.HttpMethod == "POST")
            {
                // Unlike OnPreInit, a host with no dot gives an empty subdomain here.
                var host = Request.Url.Host;
                var periodIndex = host.IndexOf(".");
                var subdomain = String.Empty;
                if (periodIndex > -1)
                {
                    subdomain = host.Substring(0, periodIndex);
                }

                MWIdentity identity = AuthenticationManager.GetCurrentIdentity(System.Web.HttpContext.Current);
                UriBuilder uri = new UriBuilder();

                // at this point we have authenticated, so redirect them to the dashboard
                uri.Path = ResolveUrl(!string.IsNullOrEmpty(Request["Redirect"]) ? Request["Redirect"] : "~/Default.aspx");
                var currentIdentityContext = ContextManager.GetContext(identity.UserID, subdomain);
                
                // make sure we use the same host the user started out with
                uri.Host = host;
                uri.Scheme = Request.Url.Scheme;
                // The port is copied only when it is not the scheme's default, so the URL carries
                // no :80 or :443.
                if (!Request.Url.IsDefaultPort)
                {
                    uri.Port = Request.Url.Port;
                }

                // SafeRedirect issues the redirect without aborting the thread, so the rest of the
                // page lifecycle still runs for this request.
                Utilities.SafeRedirect(uri.ToString());
            }

            else
            {
                // ensure the cookie is expired on logout 
				HttpCookie authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, "Logout");
				// The domain must match the one the cookie was set with, or the browser keeps the
				// original cookie.
				authCookie.Domain = FormsAuthentication.CookieDomain;
                // with no configured cookie domain, expire it for the domain the sign-in derives from the host
                if (String.IsNullOrEmpty(authCookie.Domain))
                {
                    authCookie.Domain = AuthenticationManager.HostCookieDomain(Request.Url);
                }
				// A fixed expiry in the past makes the browser delete the cookie.
				authCookie.Expires = new DateTime(1985, 10, 26, 1, 22, 0);
                Response.SetCookie(authCookie);
            }
        }

        #endregion
    }
}
