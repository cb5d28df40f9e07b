/*
 * Writes the current user's UI configuration as a script into js for the map page.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Web.UI;
    using Lorviren.Cloud.Web.Server.Managers;
    using Newtonsoft.Json;

    public partial class Map : Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            MWIdentity identity = AuthenticationManager.GetCurrentIdentity(System.Web.HttpContext.Current);
            
            // Same script as Utilities.GetUIConfig, but without the trailing semicolon and
            // newline.
            this.js.Text = "window.LorvirenCloud = window.LorvirenCloud || {};\n" +
                " window.LorvirenCloud.UIConfig = " + JsonConvert.SerializeObject(UserManager.GetUserUIConfig(identity));
            
        }
        #endregion
    }
}
