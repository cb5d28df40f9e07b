/*
 * Serves the external create page: each load writes the UI configuration script into js and sets
 * the ThemeLink stylesheet from Utilities.GetTheme.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Web.UI;
    using Lorviren.Cloud.Web.Server.Managers;
    public partial class CreateExternal : Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {            
            js.Text = Utilities.GetUIConfig();
            string themeSrc = Utilities.GetTheme();
            ThemeLink.Attributes.Add("href", themeSrc);
        }
        #endregion
    }
}
