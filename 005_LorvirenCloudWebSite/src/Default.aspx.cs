/*
 * Serves the main page. Anonymous visitors get only a flag script, and signed-in users get the
 * full UI configuration. The theme link is set in both cases.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Web.UI;
    using Lorviren.Cloud.Web.Server.Managers;
    
    public partial class Default : Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            MWIdentity identity = AuthenticationManager.GetCurrentIdentity(System.Web.HttpContext.Current);
            // Anonymous visitors never receive the per-user configuration, only
            // LorvirenCloudAuthenticated=false.
            if (!identity.IsAuthenticated)
            {
                this.js.Text = "window.LorvirenCloudAuthenticated=false;\n";
            }
            else
            {
                this.js.Text = Utilities.GetUIConfig();
            }

            string themeSrc = Utilities.GetTheme();
            ThemeLink.Attributes.Add("href", themeSrc);
        }
        #endregion
    }
}
