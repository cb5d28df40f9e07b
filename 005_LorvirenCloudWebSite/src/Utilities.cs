/*
 * Shared page helpers: the UI configuration script, a redirect that avoids a thread abort, a
 * version-stamped script query string, and the theme stylesheet path chosen from the current
 * identity's host.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Web;
    using Lorviren.Cloud.Models;
    using Lorviren.Cloud.Web.Server;
    using Lorviren.Cloud.Web.Server.Managers;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class Utilities
    {
        public static string GetUIConfig()
        {
            MWIdentity identity = AuthenticationManager.GetCurrentIdentity(HttpContext.Current);

            // Assigns UIConfig onto window.LorvirenCloud, reusing the object when it exists, so
            // its other properties are kept.
            return "window.LorvirenCloud = window.LorvirenCloud || {};\n" +
                " window.LorvirenCloud.UIConfig = " + JsonConvert.SerializeObject(UserManager.GetUserUIConfig(identity)) + ";\n";
        }

        public static void SafeRedirect(string url)
        {
            // endResponse false avoids the ThreadAbortException. CompleteRequest then skips the
            // remaining pipeline events, though the current page still finishes its lifecycle.
            HttpContext.Current.Response.Redirect(url, false);
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        public static string GetJSQueryString()
        {
            string debug = "false";
            return "v=" + Assembly.GetExecutingAssembly().GetName().Version.ToString(4).Replace(".", "_") 
                + "&debug=" + debug;
        }

        internal static string GetTheme()
        {
            MWIdentity identity = AuthenticationManager.GetCurrentIdentity(HttpContext.Current);
            Host host = null;
            // With an identity, its attached Host is preferred over a lookup by HostId. With no
            // identity, host 0 is looked up.
            if (identity != null)
            {
                host = identity.Host;
                if (host == null)
                {
                    host = HostManager.HostById(identity.HostId);
                }
            }
            else
            {
                host = HostManager.HostById(0);
            }

            // A missing host, or a host with id 0, falls back to the ext-all theme, so the path
            // ends in ext-all.css.
            if (host == null || host.Id == 0)
            {
                host = new Host()
                {
                    ThemeName = "ext-all",
                };
            }
            return "/scripts/ext-4.2.2.1144/resources/css/" + host.ThemeName + ".css";
        }
    }
}
