/*
 * Renders the mobile reset page with the UI configuration script and theme link. A failure while
 * building either is turned into a window.MWError assignment appended to js.
 */
using System;
using Lorviren.Cloud.Web.Server.Managers;

namespace Lorviren.Cloud.Web.Site
{
    public partial class ResetMobile : System.Web.UI.Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.js.Text = Lorviren.Cloud.Web.Site.Utilities.GetUIConfig();
                string themeSrc = Utilities.GetTheme();
                ThemeLink.Attributes.Add("href", themeSrc);
            }
            catch (Exception exc)
            {
                this.js.Text += string.Format("window.MWError='{0}'", exc.Message);
            }
        }
        #endregion
    }
}
